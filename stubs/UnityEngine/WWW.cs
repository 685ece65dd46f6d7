// Stand-in for Unity's WWW, for local file:// URLs only: a file that is there gives a blank
// texture at once (no image decoding), and the download counts as done.
using System.IO;

namespace UnityEngine
{
  public class WWW
  {
    public WWW(string url)
    {
      string path = url.StartsWith("file://") ? url.Substring(7) : url;
      if (File.Exists(path)) texture = new Texture2D(0, 0) { name = Path.GetFileName(path) };
      isDone = true;
    }

    public Texture2D texture { get; private set; }
    public bool isDone { get; private set; }
  }
}
