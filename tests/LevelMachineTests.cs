/*
 * Plays levels through the panel and checks each machine site's job. It checks the cost paid on
 * start, the object's state changing to normal or back to broken, the drops made, the tasks
 * counted and the worker coming home. Until steps frames until a condition holds and returns the
 * drops that appear in Taken meanwhile. By keeps those drops within 100 units of a site. Tests
 * wait for WorkerHome between jobs so the next job has a free worker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The machine jobs of a level: the totem and its island place, the train, TNT and the blockage,
// the troll, the lift; by clicks on the host's sites and the panel's buttons.
public class LevelMachineTests : GameTest
{
  // Runs frames until done (at most max seconds); returns the drops made meanwhile.
  static List<DropProduct> Until(System.Func<bool> done, float max = 20)
  {
    // The drops already in Taken before the wait are removed from those after it, so drops that
    // were lying earlier are not counted.
    var before = Taken();
    for (float t = 0; t < max && !done(); t += Runner.Step) Runner.Frames(1);
    // Fails the test if the condition is still false after max seconds.
    Assert.True(done());
    return Taken().Except(before).ToList();
  }

  // The drops that fell by a site (not the houses' rent).
  static List<DropProduct> By(string site, List<DropProduct> drops)
  {
    Vector2 at = Runner.Find(site).transform.position;
    // The 100-unit radius keeps this site's drops and leaves out drops falling elsewhere at the
    // same time.
    return drops.Where(d => ((Vector2)d.sprite.transform.position - at).magnitude < 100).ToList();
  }

  /// <summary>
  /// True when no worker is out: as many are available as the level has.
  /// </summary>
  static bool WorkerHome() { return GameRes.Instance.AvailableWorkers == GameRes.Instance.MaxWorkers; }

  [Fact]
  public void TotemIsRaisedAndItsIslandPlaceCanBeBuiltOn()
  {
    InLevel(31);
    FreePlace island = Site<FreePlace>("islandPlace");
    Totem totem = Site<Totem>("totem");
    Do("islandPlace");
    Assert.True(Shows("noTotem: Raise a totem to build here"));
    // Until the totem stands, the island's build button is hidden.
    Assert.False(G.GI.Buttons[0].Visible);

    Do("totem");
    Assert.True(Shows("objectName: Totem"));
    Runner.Click("btn0");
    Assert.Equal(TE.GameObjState.process, totem.ObjState);
    // Raising the totem costs 20 gold: 100 down to 80.
    Assert.Equal(80, GameRes.Instance.Gold);
    Until(() => totem.ObjState == TE.GameObjState.normal);
    Assert.True(totem.built);
    Assert.True(island.haveTotem);
    Until(WorkerHome);

    Do("islandPlace");
    Assert.False(Shows("Raise a totem"));
    // As with place1 on other levels, two presses of btn0 start a house here.
    Runner.Click("btn0");
    Runner.Click("btn0");
    Assert.Equal(FreePlace.eState.inBuild, island.state);
    Until(() => island.state == FreePlace.eState.normal);
    Assert.Equal(TE.GameObjType.house1, island.ObjType);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TrainIsBuiltAndTheStationTrainLeavesWhenTheLevelIsComplete()
  {
    InLevel(8);
    TrainBuild build = Site<TrainBuild>("trainBuild");
    Transform built = Runner.Find("trainRight").transform, station = Runner.Find("train").transform;
    // The start positions are kept so the trains' movement can be measured.
    Vector3 builtAt = built.position, stationAt = station.position;
    Do("trainBuild", "btn0");
    Assert.Equal(TE.GameObjState.process, build.ObjState);
    // The train costs 30 gold: 100 down to 70.
    Assert.Equal(70, GameRes.Instance.Gold);
    Until(() => build.ObjState == TE.GameObjState.normal);
    Assert.Equal(1, Info(TaskMan.TaskType.buildTrain));
    Until(WorkerHome);
    // The finished train then rises more than 30 units.
    Until(() => built.position.y > builtAt.y + 30);

    Do("townHall", "btn0");
    // The hire and 20 wood meet the level's tasks. The station train stays put until the endLevel
    // state, then moves more than 50 units right within a second.
    GameRes.Instance.AddWood(20);
    Assert.Equal(stationAt, station.position);
    Until(() => dMain.Instance.state == dMain.gameState.endLevel, 5);
    Runner.Wait(1);
    Assert.True(station.position.x > stationAt.x + 50);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TntIsMadeAndBlowsTheBlockageOpeningTheWayBeyond()
  {
    InLevel(41);
    Tnt tnt = Site<Tnt>("tnt");
    Blockage blockage = Site<Blockage>("blockage");
    DPlace beyond = Site<DPlace>("blockedGold");
    Assert.NotEqual(TE.ObstacleTypes.none, beyond.obstacleOnTheWay);
    // While the blockage stands, the search from the gold spot's node to the base returns null.
    Assert.Null(G.Work.path.FindPath(beyond.Point.idPoint, 0, 0, Vector2.zero));

    Do("tnt", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    List<DropProduct> made = By("tnt", Until(() => tnt.ObjState == TE.GameObjState.broken));
    // TNT comes as five separate drops of one each.
    Assert.Equal(5, made.Count(d => d.Type == dRes.ResType.SpecRes1 && d.Count == 1));
    Runner.Wait(1.5f); // the drops land
    PickUp(made);
    Assert.Equal(5, GameRes.Instance.SpecRes1);
    Until(WorkerHome);

    Do("blockage", "btn0");
    // Blowing the blockage uses all five.
    Assert.Equal(0, GameRes.Instance.SpecRes1);
    Until(() => blockage.ObjState == TE.GameObjState.broken);
    Assert.False(blockage.renderer.enabled);
    // Single fails unless exactly one worker is walking home after the blast.
    DMove w = G.Work.Workers.Single(x => x.State == DMove.WorkerState.toBase);
    Vector2 at = w.transform.position;
    Runner.Frames(1);
    // One frame moves the worker runSpeed times the step, to one decimal place; for example,
    // runSpeed 120 at a step of 1/30 gives 4 units.
    Assert.Equal(w.runSpeed * Runner.Step, ((Vector2)w.transform.position - at).magnitude, 1);
    Until(WorkerHome);
    Until(() => Info(TaskMan.TaskType.clearBlockage) == 1, 8);
    Assert.Equal(TE.ObstacleTypes.none, beyond.obstacleOnTheWay);
    Assert.NotNull(G.Work.path.FindPath(beyond.Point.idPoint, 0, 0, Vector2.zero));

    Do("blockedGold");
    var before = Taken();
    // Waits for a new drop near blockedGold; By is applied again to pick out its gold drop.
    List<DropProduct> gold = Until(() => By("blockedGold", Taken().Except(before).ToList()).Any(), 10);
    Assert.Equal(10, By("blockedGold", gold).Single(d => d.Type == dRes.ResType.Gold).Count);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TrollTradesAgainWhileThePlayerCanPay()
  {
    InLevel(21);
    Changer troll = Site<Changer>("troll");
    for (int trade = 1; trade <= 2; trade++)
    {
      Do("troll", "btn0");
      // Each trade costs 20 of the 50 food, leaving 30 after the first trade and 10 after the
      // second.
      Assert.Equal(50 - 20 * trade, GameRes.Instance.Food);
      Assert.Equal(TE.GameObjState.process, troll.ObjState);
      List<DropProduct> got = By("troll", Until(() => troll.ObjState == TE.GameObjState.normal));
      Assert.Equal(25, got.Single(d => d.Type == dRes.ResType.Gold).Count);
      Runner.Wait(1.5f);
      PickUp(got);
      // Each trade's 25 gold raises the total to 125, then 150.
      Assert.Equal(100 + 25 * trade, GameRes.Instance.Gold);
      Until(WorkerHome);
      Runner.ClickAt(512, 600);
    }

    Do("troll");
    Assert.True(Shows("changeCount: 25"));
    Runner.Click("btn0");
    // With 10 food left, the 20-food trade cannot be paid: the button is disabled, the hint shows,
    // and nothing is taken.
    Assert.False(G.GI.Buttons[0].Enable);
    Assert.True(Shows("hint: Not enough resources"));
    Assert.Equal(TE.GameObjState.normal, troll.ObjState);
    Assert.Equal(10, GameRes.Instance.Food);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void WorkCancelledWhileTheWorkerWalksIsRefundedAndCanStartAgain()
  {
    InLevel(31);
    Totem totem = Site<Totem>("totem");
    TrainBuild build = Site<TrainBuild>("trainBuild");
    Do("totem", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    // A second press while the worker walks cancels the job: the totem goes back to broken and the
    // 20 gold is returned.
    Runner.Click("btn0");
    Assert.Equal(TE.GameObjState.broken, totem.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Until(WorkerHome);

    Do("trainBuild", "btn0");
    Assert.Equal(70, GameRes.Instance.Gold);
    Runner.Click("btn0");
    Assert.Equal(TE.GameObjState.broken, build.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Until(WorkerHome);

    // After the cancels the totem can be raised again, charged once.
    Do("totem", "btn0");
    Until(() => totem.built);
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void LiftIsRepairedAndWorks()
  {
    InLevel(48);
    Lift lift = Site<Lift>("lift");
    Assert.Equal(TE.GameObjState.broken, lift.ObjState);
    Do("lift");
    Assert.True(Shows("objectName: Lift"));
    Runner.Click("btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.Equal(40, GameRes.Instance.Food);
    Until(() => lift.ObjState == TE.GameObjState.normal);
    // The overlay sprite is hidden once the lift is repaired.
    Assert.False(lift.spriteOver.renderer.enabled);
    Assert.Equal(1, Info(TaskMan.TaskType.restoreLift));
    Until(WorkerHome);
    Assert.Equal(0, Engine.Errors);
  }
}
