// Stand-in for Unity's WWW, for local file:// URLs only: the file is read at once into a blank
// texture (no image decoding), and the download counts as done.
using System.IO;

namespace UnityEngine
{
  public class WWW
  {
    public WWW(string url)
    {
      string path = url.StartsWith("file://") ? url.Substring(7) : url;
      if (File.Exists(path))
      {
        bytes = File.ReadAllBytes(path);
        texture = new Texture2D(0, 0) { name = Path.GetFileName(path) };
      }
      else error = "file not found: " + path;
      isDone = true;
    }

    public byte[] bytes { get; private set; }
    public Texture2D texture { get; private set; }
    public string error { get; private set; }
    public bool isDone { get; private set; }
  }
}
