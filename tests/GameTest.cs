using System.IO;
using UnityEngine;

// Each test starts the game anew through the host, with its own profile folder.
public abstract class GameTest : IDisposable
{
  readonly string home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

  protected GameTest()
  {
    Directory.CreateDirectory(Path.Combine(home, "config"));
    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
  }

  public void Dispose() { Directory.Delete(home, true); }

  protected string ProfileFile { get { return Directory.GetFiles(Path.Combine(home, "config"), "Profiles.xml", SearchOption.AllDirectories).Single(); } }

  // From the start to the first screen of the menu (the name entry on a first run).
  protected static void ToMenu(bool survey = false)
  {
    Runner.Start(survey);
    Runner.Wait(9);
  }

  protected static void EnterName(string name)
  {
    Runner.Type(new string('\b', 12) + name);
    Runner.Click("nameOk");
  }

  protected static void NewPlayer(string name)
  {
    EnterName(name);
    Runner.Wait(8);
  }

  // A new player plays level 1 from the map, past its story.
  protected static void PlayFirstLevel()
  {
    ToMenu();
    NewPlayer("Ann");
    Runner.Click("playBtn");
    Runner.Wait(4);
    Runner.Click("mapPlay");
    Runner.Click("historySkip");
    Runner.Wait(2);
  }

  // A player, then the level's scene opened on its own (as with --level N).
  protected static void InLevel(int level)
  {
    ToMenu();
    NewPlayer("Ann");
    Runner.Start(level: level);
    Runner.Wait(1);
  }

  protected static T Site<T>(string name) where T : Component { return Runner.Find(name).GetComponent<T>(); }

  protected static int Info(TaskMan.TaskType type) { return TaskMan.Instance.info[(int)type]; }

  // Clicks a site, then the panel's buttons named.
  protected static void Do(string site, params string[] buttons)
  {
    Xunit.Assert.True(Runner.Click(site));
    foreach (string b in buttons) Xunit.Assert.True(Runner.Click(b));
  }

  // Hires one more worker at the town hall.
  protected static void Hire()
  {
    Do("townHall", "btn0");
    Runner.Wait(3.5f);
  }

  // Moves the mouse onto each drop, where it lies.
  protected static void PickUp(IEnumerable<DropProduct> drops)
  {
    foreach (DropProduct d in drops.ToList()) Runner.ClickAt(d.sprite.transform.position.x, d.sprite.transform.position.y);
  }

  // The drops lying on the ground now.
  protected static HashSet<DropProduct> Taken() { return new HashSet<DropProduct>(G.Drop.ProductList.Where(d => !d.canUse)); }

  protected static bool Shows(string text) { return Runner.Look().Any(l => l.Contains(text)); }
}
