/*
 * Plays level 2 through the test host to check its repair and feeding jobs. Each test opens the
 * level on its own and orders a job by clicking a site and the panel's first button. It then steps
 * frames until the site's state is normal again, checking gold, task counters, achievements and
 * animations along the way. Every test ends by asserting that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The bridge jobs of a level: bridges, the power station and the characters fed to pass, by
// clicks on the host's sites and the panel's button.
public class LevelBridgeTests : GameTest
{
  static Bridge Site(string name) { return Runner.Find(name).GetComponent<Bridge>(); }

  /// <summary>
  /// Achievement counts are read before and after a job, so the tests compare differences, not
  /// absolute values.
  /// </summary>
  static int Achieved(Achieve.Types type) { return Achieve.info[(int)type]; }

  // Runs frames until done (at most max seconds); seen tells whether see() held on some frame.
  static bool Until(System.Func<bool> done, System.Func<bool> see = null, float max = 15)
  {
    bool seen = false;
    // Time is counted as Runner.Step per frame, so max is in game seconds. done is checked before
    // each frame and see only after one, so a state that begins and ends inside a single frame
    // goes unseen. The final assert fails the test if done never held within max.
    for (float t = 0; t < max && !done(); t += Runner.Step)
    {
      Runner.Frames(1);
      seen |= see != null && see();
    }
    Assert.True(done());
    return seen;
  }

  static void Order(string site)
  {
    Assert.True(Runner.Click(site));
    // Both clicks are asserted, so a site or button the mouse misses fails at once instead of
    // stalling in Until.
    Assert.True(Runner.Click("btn0"));
  }

  [Fact]
  public void BridgeIsRepairedAndOpensTheWayToTheBerries()
  {
    InLevel(2);
    Bridge bridge = Site("bridge");
    DPlace beyond = Runner.Find("bridgeBerries").GetComponent<DPlace>();
    int repaired = Achieved(Achieve.Types.repairBridge);
    // Before the repair there is no path to the berries and the bridge is their obstacle.
    Assert.Null(G.Work.path.FindPath(beyond.Point.idPoint, 0, 0, Vector2.zero));
    Assert.Equal(TE.ObstacleTypes.bridge, beyond.obstacleOnTheWay);
    Assert.True(Runner.Click("bridgeBerries"));
    // The click on the berries sends nobody while the way is blocked, so the one worker stays
    // available.
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);

    Order("bridge");
    Assert.True(Shows("objectName: Bridge"));
    Assert.Equal(TE.GameObjState.process, bridge.ObjState);
    // The level starts with 100 gold, and the repair takes 20 at the moment it is ordered, not
    // when it ends.
    Assert.Equal(80, GameRes.Instance.Gold);
    // The repair particles must have played on some frame while the job ran, and they are stopped
    // once it is done.
    Assert.True(Until(() => bridge.ObjState == TE.GameObjState.normal, () => bridge.psRepair.isPlaying));
    Assert.False(bridge.psRepair.isPlaying);
    Assert.Equal(63, bridge.GetComponent<tk2dSprite>().spriteId); // the repaired sprite of its direction
    Assert.Equal(1, Info(TaskMan.TaskType.restoreBridge));
    Assert.Equal(repaired + 1, Achieved(Achieve.Types.repairBridge));

    Runner.Frames(1);
    Assert.NotNull(G.Work.path.FindPath(beyond.Point.idPoint, 0, 0, Vector2.zero));
    Assert.Equal(TE.ObstacleTypes.none, beyond.obstacleOnTheWay);
    Assert.True(Runner.Click("bridgeBerries"));
    // A food drop lying on the ground shows the worker reached the berries over the repaired
    // bridge.
    Until(() => G.Drop.ProductList.Any(d => !d.canUse && d.Type == dRes.ResType.Food));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void StationIsRepairedAndCharactersAreFedAndGo()
  {
    InLevel(2);
    Assert.Equal("tile", Runner.Find("plant").GetComponent<tk2dSpriteAnimator>().CurrentClip.name); // its idle
    Bridge station = Site("powerStation");
    Order("powerStation");
    Until(() => station.ObjState == TE.GameObjState.normal);
    Assert.True(station.GetComponent<tk2dSpriteAnimator>().IsPlaying("run"));
    Assert.Equal(1, Info(TaskMan.TaskType.repairPowerStation));

    Bridge gendalf = Site("gendalf");
    Assert.True(Runner.Click("gendalf")); // the wizard bangs his staff when the mouse comes
    Runner.Wait(0.3f);
    // The staff effect starts from the mouse-over click alone, before any order is given.
    Assert.True(gendalf.ps.isPlaying);
    Assert.True(Runner.Click("btn0"));
    Until(() => gendalf.ObjState == TE.GameObjState.normal);
    Assert.True(gendalf.hidePs.isPlaying);
    Assert.Equal(1, Info(TaskMan.TaskType.feedGendalf));

    Bridge plant = Site("plant");
    int plants = Achieved(Achieve.Types.feedPlant);
    Order("plant");
    Assert.True(Until(() => plant.ObjState == TE.GameObjState.normal,
      () => plant.GetComponent<tk2dSpriteAnimator>().IsPlaying("buy")));
    Assert.Equal(1, Info(TaskMan.TaskType.feedPlant));
    Assert.Equal(plants + 1, Achieved(Achieve.Types.feedPlant));

    Bridge yeti = Site("yeti");
    Order("yeti");
    Assert.True(Until(() => yeti.ObjState == TE.GameObjState.normal,
      () => yeti.GetComponent<tk2dSpriteAnimator>().IsPlaying("start")));
    Assert.Equal(1, Info(TaskMan.TaskType.feedYeti));

    Bridge robot = Site("robot");
    Order("robot");
    Assert.True(Until(() => robot.ObjState == TE.GameObjState.normal,
      () => robot.GetComponent<tk2dSpriteAnimator>().IsPlaying("talk")));
    Assert.Equal(1, Info(TaskMan.TaskType.feedRobot));
    // Gendalf and the robot leave the level a short while after being fed, and the totals cover
    // all five jobs.
    Runner.Wait(1.1f);
    Assert.Null(Runner.Find("gendalf"));
    Assert.Null(Runner.Find("robot"));
    Assert.Equal(70, GameRes.Instance.Gold);
    Assert.Equal(20, GameRes.Instance.Food);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void RepairIsRefusedWithoutGoldAndCancelRefunds()
  {
    InLevel(2);
    Bridge bridge = Site("bridge");
    GameRes.Instance.SpendGold(90);
    Order("bridge");
    // Ten gold is below the 20 the repair costs, so the first button is disabled and the click
    // leaves the bridge broken and the gold unchanged.
    Assert.False(G.GI.Buttons[0].Enable);
    Assert.Equal(TE.GameObjState.broken, bridge.ObjState);
    Assert.Equal(10, GameRes.Instance.Gold);

    GameRes.Instance.AddGold(90);
    Runner.Frames(1);
    // The button's state is refreshed on a frame, so it is enabled only after one frame has run
    // with the gold back at 100.
    Assert.True(G.GI.Buttons[0].Enable);
    Assert.True(Runner.Click("btn0"));
    Assert.Equal(TE.GameObjState.process, bridge.ObjState);
    Assert.Equal(80, GameRes.Instance.Gold);
    Runner.Wait(0.5f);
    // The same button cancels while the job is in process, returning the full 20 (80 back to 100).
    Assert.True(Runner.Click("btn0")); // back while the worker is on his way
    Assert.Equal(TE.GameObjState.broken, bridge.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Until(() => GameRes.Instance.AvailableWorkers == 1);
    Runner.Wait(4);
    // After the worker is back and four more seconds have passed, the bridge is still broken and
    // no restore task is counted.
    Assert.Equal(TE.GameObjState.broken, bridge.ObjState);
    Assert.Equal(0, Info(TaskMan.TaskType.restoreBridge));
    Assert.Equal(0, Engine.Errors);
  }
}
