// Stand-in for Unity's Input: the mouse, buttons, keys and typed text that the host feeds before
// each frame (Engine.MouseTo, Engine.MouseDown...). "Down" and "Up" last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
  public static class Input
  {
    internal static Vector3 mouse;
    internal static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
    internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    internal static string typed = "";

    public static Vector3 mousePosition { get { return mouse; } }
    public static string inputString { get { return typed; } }
    public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
    public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
    public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

    internal static void EndFrame()
    {
      buttonsDown.Clear();
      buttonsUp.Clear();
      keysDown.Clear();
      typed = "";
    }
  }
}
