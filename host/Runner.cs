// The host's loop: it registers the scenes, sets the script execution order, loads the first
// scene and runs frames at a fixed step, fed by one input command at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Runner
{
  public const float Step = 1f / 30;

  // A new world: scene 0 (or, with level > 0, that level's scene alone, as when Unity opens it;
  // with seeker, the grid seeker's scene alone).
  public static void Start(bool survey = false, int level = 0, bool seeker = false)
  {
    Engine.Reset();
    BootScene.survey = survey;
    Engine.RegisterScene(0, BootScene.Load);
    Engine.RegisterScene(1, MenuScene.Load);
    LevelScene.Register();
    Engine.RegisterScene(58, CreditsScene.Load);
    Engine.RegisterScene(59, SeekerScene.Load);
    Engine.SetExecutionOrder(typeof(dMain), typeof(Message));
    Engine.LoadScene(seeker ? 59 : level > 0 ? level + 1 : 0);
    Frames(1);
  }

  public static void Frames(int n)
  {
    for (int i = 0; i < n && !Engine.Quitted; i++) Engine.Frame(Step);
  }

  public static void Wait(float seconds) { Frames((int)Math.Ceiling(seconds / Step - 0.001)); }

  // Presses and releases the mouse on the index-th shown object of that name (or path).
  public static bool Click(string name, int index = 0)
  {
    GameObject go = Find(name, index);
    if (go == null) return false;
    Vector3 p = go.transform.position;
    ClickAt(p.x, p.y);
    return true;
  }

  // A point of the 1024x768 game screen, mapped to the window's pixels as dScreen maps them back.
  public static void ClickAt(float x, float y)
  {
    float aspect = Screen.height / dScreen.needH, dx, dy = 0;
    if (aspect * dScreen.needW > Screen.width)
    {
      aspect = Screen.width / dScreen.needW;
      dy = Mathf.Floor((Screen.height - dScreen.needH * aspect) / 2);
    }
    dx = Mathf.Floor((Screen.width - dScreen.needW * aspect) / 2);
    Engine.MouseTo(x * aspect + dx, y * aspect + dy);
    Frames(1);
    Engine.MouseDown();
    Frames(1);
    Engine.MouseUp();
    Frames(1);
  }

  public static GameObject Find(string name, int index = 0)
  {
    var all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>()
      .Where(g => g.name == name || Path(g).EndsWith("/" + name)).ToList();
    var shown = all.Where(g => g.GetComponent<Renderer>() == null || g.GetComponent<Renderer>().enabled).ToList();
    if (index < shown.Count) return shown[index];
    return index < all.Count ? all[index] : null;
  }

  static string Path(GameObject g)
  {
    return g.transform.parent == null ? "/" + g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
  }

  public static void Key(KeyCode key) { Engine.KeyDown(key); Frames(1); }

  // One character a frame, as a player types.
  public static void Type(string text)
  {
    foreach (char c in text.Replace("\\b", "\b")) { Engine.TypeText(c.ToString()); Frames(1); }
  }

  // The texts shown: every text mesh on the screen whose renderer is on, "name: text".
  public static List<string> Look()
  {
    var lines = new List<string>();
    foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(Component)).Cast<Component>())
    {
      string text = c is tk2dTextMesh ? ((tk2dTextMesh)c).text : c is TextMesh ? ((TextMesh)c).text : null;
      Vector3 p = c.transform.position;
      bool onScreen = p.x >= 0 && p.x <= dScreen.needW && p.y >= 0 && p.y <= dScreen.needH;
      if (!string.IsNullOrEmpty(text) && onScreen && c.renderer != null && c.renderer.enabled)
        lines.Add(c.name + ": " + text.Replace("\n", " / "));
    }
    return lines;
  }

  // One line of the input script; false once the game has quit.
  public static bool Run(string line, TextWriter output)
  {
    string[] parts = line.Trim().Split(new[] { ' ' }, 2);
    string arg = parts.Length > 1 ? parts[1] : "";
    switch (parts[0])
    {
      case "": case "#": break;
      case "click":
        string[] a = arg.Split(' ');
        int index = 0;
        bool indexed = a.Length > 1 && int.TryParse(a[a.Length - 1], out index);
        string name = indexed ? string.Join(" ", a.Take(a.Length - 1)) : arg;
        if (!Click(name, index)) output.WriteLine("no object " + arg);
        break;
      case "clickat":
        string[] xy = arg.Split(' ');
        ClickAt(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        break;
      case "key": KeyCode key; if (Enum.TryParse(arg, out key)) Key(key); else output.WriteLine("unknown key " + arg); break;
      case "type": Type(arg); break;
      case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
      case "look": foreach (string l in Look()) output.WriteLine("  " + l); break;
      case "quit": Application.Quit(); Frames(1); break;
      default: if (!parts[0].StartsWith("#")) output.WriteLine("unknown command " + parts[0]); break;
    }
    return !Engine.Quitted;
  }
}
