// Stand-in for Unity's Application: scenes by index (built by Engine from what the host
// registered), quitting, the data folder beside the build, and URLs printed instead of opened.
using System;

namespace UnityEngine
{
  public static class Application
  {
    public static string dataPath { get { return AppContext.BaseDirectory + "Data"; } }

    public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.QueueLoad(index, true); }

    public static void Quit() { Engine.RequestQuit(); }
    public static void OpenURL(string url) { Debug.Log("open url: " + url); }
  }

  public class AsyncOperation
  {
    internal bool additive;
    public bool isDone { get; internal set; }
  }
}
