// Stand-in for Unity's Debug: messages go to standard output, one line each; lines are not drawn.
namespace UnityEngine
{
  public static class Debug
  {
    public static void Log(object message) { System.Console.WriteLine(message); }
    public static void LogError(object message) { System.Console.WriteLine("ERROR: " + message); }
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
  }
}
