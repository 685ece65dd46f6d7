// Stand-in for Unity's Screen: a window of 1024x768 by default; SetResolution changes its size and
// mode at once. The list of resolutions is Engine's default four; only a test sets others.
namespace UnityEngine
{
  public static class Screen
  {
    internal static Resolution[] modes = Engine.DefaultResolutions();

    public static int width { get; private set; } = 1024;
    public static int height { get; private set; } = 768;
    public static bool fullScreen { get; set; }
    public static bool showCursor { get; set; } = true;
    public static Resolution[] resolutions { get { return modes; } }

    public static void SetResolution(int w, int h, bool fullscreen)
    {
      width = w;
      height = h;
      fullScreen = fullscreen;
      Debug.Log("screen " + w + "x" + h + (fullscreen ? " fullscreen" : " windowed"));
    }
  }
}
