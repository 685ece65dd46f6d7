/*
 * Plays work-site levels through the panel and checks each site's steps. The sites are the
 * festival's dances and treasures, the titanic's and temple's stone spending, barrel and rum
 * production, the trolley and stone pit, and the water tower's grapes. Some checks read private
 * fields through Field by reflection, to act at a given state and timer value. Several tests hire
 * a second worker and press btn0 just before a job ends. They check that the work finishes once
 * while that worker is on his way and that resources and workers settle. Until steps frames
 * against a deadline, and PickUp lets drops land before picking up those near a site.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The level's work sites: deliveries, the festival, the big builds, barrel and rum, the water tower
// and its grapes; by clicks on the host's sites and the panel's buttons.
public class LevelWorkTests : GameTest
{
  static T Field<T>(object o, string name)
  {
    // Reads a non-public instance field by name. A missing name makes GetField return null, and
    // GetValue then throws. A field of another type fails the cast.
    return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
  }

  // Runs frames until done (at most max seconds).
  static void Until(System.Func<bool> done, float max = 30)
  {
    // Checks the condition before each frame, stops as soon as it holds, and runs at most max
    // seconds of frames.
    for (float t = 0; t < max && !done(); t += Runner.Step) Runner.Frames(1);
    // Fails the test if the condition still does not hold.
    Assert.True(done());
  }

  // Level 44's festival, built by its one worker.
  static Festival BuiltFestival()
  {
    InLevel(44);
    var fest = Site<Festival>("festival");
    Do("festival", "btn0");
    // The six seconds give the repair time to finish before the festival is returned.
    Until(() => fest.ObjState == TE.GameObjState.normal, 6);
    return fest;
  }

  // A treasure dropped and not yet picked up.
  static bool Treasure() { return G.Drop.ProductList.Any(d => !d.canUse && d.Type == dRes.ResType.SpecRes1); }

  // Picks up the free drops that lie within 100 px of a site.
  static void PickUp(string site)
  {
    Vector2 at = Runner.Find(site).transform.position;
    // The wait lets the drops land before their positions are compared with the site.
    Runner.Wait(1.5f);
    PickUp(Taken().Where(d => ((Vector2)d.sprite.transform.position - at).magnitude < 100));
  }

  [Fact]
  public void TrolleyAndStonePitShuttleTheirLoads()
  {
    InLevel(11);
    var trolley = Site<Delivery>("trolley");
    Do("trolley", "btn0");
    // The trolley takes the one free worker, so the button for the second point is disabled while
    // the second button stays enabled.
    Assert.Equal(0, GameRes.Instance.AvailableWorkers);
    Assert.False(G.GI.Buttons[0].Enable); // no free worker for the second point
    Assert.True(G.GI.Buttons[1].Enable);
    Until(() => Info(TaskMan.TaskType.deliverBoxes) == 1);
    Assert.Equal(64, trolley.GetComponent<tk2dSprite>().spriteId);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 10);
    // After the delivery the trolley can still be clicked but no longer opens its panel.
    Assert.True(Runner.Click("trolley"));
    Assert.False(Shows("objectName: Trolley"));

    Do("stonePit", "btn0");
    Until(() => Info(TaskMan.TaskType.fillHole) == 1);
    Assert.Equal(73, Runner.Find("stonePit/pitFill").GetComponent<tk2dSprite>().spriteId);
    Assert.Equal(74, Runner.Find("stonePit/pitFillNext").GetComponent<tk2dSprite>().spriteId);
    // Filling the pit leaves the delivery count at 1.
    Assert.Equal(1, Info(TaskMan.TaskType.deliverBoxes));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void FestivalDancersDropATreasureEveryPeriod()
  {
    InLevel(44);
    var fest = Site<Festival>("festival");
    Do("festival", "btn0");
    // The repair costs 20 gold: 100 down to 80.
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.Equal(TE.GameObjState.process, fest.ObjState);
    Until(() => fest.ObjState == TE.GameObjState.normal, 6);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);

    Do("festival", "btn0");
    // The second press starts the dance; isDancing turns true within three seconds, and the music
    // stops while the dance lasts.
    Until(() => Field<bool>(fest, "isDancing"), 3);
    Assert.True(Runner.Find("festival/festivalLights").GetComponent<ParticleSystem>().isPlaying);
    Assert.False(Music.Instance.source.isPlaying);
    // About 4.2 seconds of dancing drop the first treasure, and three have dropped by the end of
    // the dance: 1, then 3.
    Runner.Wait(4.2f);
    PickUp("festival");
    Assert.Equal(1, GameRes.Instance.SpecRes1);
    Assert.Equal(1, Info(TaskMan.TaskType.specRes1));
    Until(() => !Field<bool>(fest, "isDancing"), 9);
    PickUp("festival");
    Assert.Equal(3, GameRes.Instance.SpecRes1);
    Assert.True(Music.Instance.source.isPlaying);
    Assert.False(Runner.Find("festival/festivalLights").GetComponent<ParticleSystem>().isPlaying);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);
    // With the dance over, the festival no longer opens a panel.
    Assert.True(Runner.Click("festival"));
    Assert.False(Shows("objectName: Festival"));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void FestivalEndsWhileASecondDancerIsOnHisWay()
  {
    Festival fest = BuiltFestival();
    Hire();
    Do("festival", "btn0");
    // Presses btn0 once the festival is in state 2 with its timer past 1.8, sending a second
    // dancer. Within a second the state is 3: the dance stops and the music resumes while he
    // walks.
    Until(() => Field<int>(fest, "curState") == 2 && Field<float>(fest, "timer") > 1.8f, 15);
    Assert.True(Runner.Click("btn0"));
    Until(() => Field<int>(fest, "curState") == 3, 1);
    Assert.False(Field<bool>(fest, "isDancing"));
    Assert.True(Music.Instance.source.isPlaying);
    Runner.Wait(5);
    PickUp("festival");
    // Three treasures, the same count as with one dancer.
    Assert.Equal(3, GameRes.Instance.SpecRes1);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TitanicAndTempleSpendTheirResourcesInSteps()
  {
    InLevel(54);
    var titanic = Site<Titanic>("titanic");
    NeedProduct need = Site<NeedProduct>("titanic/needProduct");
    Do("titanic", "btn0");
    // Without stone the needProduct icon shows and the titanic stays in state 0.
    Until(() => need.icon.renderer.enabled, 3);
    Assert.Equal(57, need.icon.spriteId); // short of stone
    Runner.Wait(1);
    Assert.Equal(0, Field<int>(titanic, "curState"));
    // With 10 stone the icon hides, and stone is spent 2 at a time, each step shown as -2: 10, 8,
    // and so on down to 0.
    GameRes.Instance.AddStone(10);
    Runner.Frames(2);
    Assert.False(need.icon.renderer.enabled);
    Until(() => GameRes.Instance.Stone == 8, 2);
    Assert.True(Shows("popupText: -2"));
    Until(() => Info(TaskMan.TaskType.buildTitanic) == 1, 20);
    Assert.Equal(0, GameRes.Instance.Stone);
    // The gold after starting the build is 80.
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.Equal(2, titanic.GetComponent<tk2dSprite>().spriteId); // the finished titanic
    Assert.True(AchieveList.Instance.items[44].isEarned); // the titanic built
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);

    Do("temple", "btn0");
    // The temple also uses all 10 stone added after it starts.
    GameRes.Instance.AddStone(10);
    Until(() => Info(TaskMan.TaskType.restoreTemple) == 1, 5);
    Assert.Equal(0, GameRes.Instance.Stone);
    Assert.Equal(0, Runner.Find("temple").GetComponent<tk2dSprite>().spriteId);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TitanicIsFinishedWhileASecondWorkerIsOnHisWay()
  {
    InLevel(54);
    var titanic = Site<Titanic>("titanic");
    Hire();
    GameRes.Instance.AddStone(10);
    Do("titanic", "btn0");
    // Presses btn0 in state 9 with the timer past 0.4, sending a second worker just before the
    // build ends. The task must still be counted and the work effects stopped.
    Until(() => Field<int>(titanic, "curState") == 9 && Field<float>(titanic, "timer") > 0.4f, 30);
    Assert.True(Runner.Click("btn0"));
    Until(() => Info(TaskMan.TaskType.buildTitanic) == 1, 2);
    Assert.False(Runner.Find("titanic/titanicWork").GetComponent<ParticleSystem>().isPlaying);
    Assert.False(Field<bool>(titanic, "inProcess"));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void BarrelAndRumAreMadeFromResources()
  {
    InLevel(45);
    var barrel = Site<WorkWhileRes>("barrel");
    NeedProduct need = Site<NeedProduct>("barrel/needProduct");
    Do("barrel", "btn0");
    // Without wood the icon shows the same sprite the rum uses when it runs short below.
    Until(() => need.icon.renderer.enabled, 3);
    Assert.Equal(58, need.icon.spriteId); // short of wood
    GameRes.Instance.AddWood(15);
    // Each barrel uses 5 wood: the 15 added become 10, then 0, giving 3 SpecRes1.
    Until(() => GameRes.Instance.Wood == 10, 4);
    Assert.False(need.icon.renderer.enabled);
    Assert.True(Runner.Find("barrel/barrelPart1").GetComponent<tk2dSpriteAnimator>().Playing);
    Until(() => GameRes.Instance.Wood == 0, 5);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 4);
    PickUp("barrel");
    Assert.Equal(3, GameRes.Instance.SpecRes1);
    Assert.True(Runner.Click("barrel"));
    Assert.False(Shows("objectName: Barrel"));

    Do("rum", "btn0");
    GameRes.Instance.AddWood(10);
    // Rum also uses 5 wood per item, so 10 wood gives 2 SpecRes2, with food at 45 after the first
    // step. The icon then shows the rum is short of wood.
    Until(() => GameRes.Instance.Wood == 5, 4);
    Assert.Equal(45, GameRes.Instance.Food);
    Until(() => GameRes.Instance.Wood == 0, 4);
    Until(() => Site<NeedProduct>("rum/needProduct").icon.renderer.enabled, 1);
    Assert.Equal(58, Site<NeedProduct>("rum/needProduct").icon.spriteId);
    PickUp("rum");
    Assert.Equal(2, GameRes.Instance.SpecRes2);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void BarrelIsDoneWhileASecondWorkerIsOnHisWay()
  {
    InLevel(45);
    var barrel = Site<WorkWhileRes>("barrel");
    Hire();
    Do("barrel", "btn0");
    GameRes.Instance.AddWood(15);
    // Presses btn0 while the second item is nearly done (producedItems 2, timer past 1.8); the
    // third item still completes.
    Until(() => Field<int>(barrel, "producedItems") == 2 && Field<float>(barrel, "timer") > 1.8f, 10);
    Assert.True(Runner.Click("btn0"));
    Until(() => Field<int>(barrel, "producedItems") == 3, 1);
    GameRes.Instance.AddWood(5); // less than the level's 20, so that it goes on
    Runner.Wait(4);
    // The 5 wood added stays unused, no fourth item is made, and both workers are home.
    Assert.Equal(5, GameRes.Instance.Wood);
    Assert.Equal(3, Field<int>(barrel, "producedItems"));
    Assert.Equal(2, GameRes.Instance.AvailableWorkers);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void WaterTowerWorkersWaterTheGrapesAndTheTaskIsCountedOnce()
  {
    InLevel(14);
    var tower = Site<WaterTower>("waterTower");
    Grape[] grapes = { Site<Grape>("grape1"), Site<Grape>("grape2") };
    Do("waterTower", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    Until(() => tower.ObjState == TE.GameObjState.normal, 6);
    Assert.True(Runner.Find("waterTower/water").GetComponent<tk2dSpriteAnimator>().Playing);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);
    Do("waterTower", "btn0");
    // Six waterings over the two grapes. Each round waits for a grape's button, clicks it, and
    // waits for that grape's state to rise by one.
    for (int i = 0; i < 6; i++)
    {
      Until(() => grapes.Any(g => g.btn.Visible), 6);
      Grape grape = grapes.First(g => g.btn.Visible);
      int state = grape.state;
      // The last watering follows a click on the town hall; the task is still counted once.
      if (i == 5) Runner.Click("townHall");
      Assert.True(Runner.Click(grape.name + "/grapeBtn"));
      Assert.False(grape.btn.Visible);
      Until(() => grape.state == state + 1, 10);
    }
    Runner.Wait(1);
    Assert.Equal(1, Info(TaskMan.TaskType.reviveGrapes));
    Assert.All(grapes, g => Assert.Equal(3, g.GetComponent<tk2dSprite>().spriteId));
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);
    Assert.True(Runner.Click("waterTower"));
    Assert.False(Shows("objectName: Water tower"));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void RepairIsRefusedWithoutGoldAndCancellingRefundsIt()
  {
    InLevel(44);
    var fest = Site<Festival>("festival");
    // Spending 90 of the 100 gold leaves 10, too little for the 20-gold repair.
    GameRes.Instance.UseRes(new dRes(dRes.ResType.Gold, 90));
    Do("festival", "btn0");
    Assert.False(G.GI.Buttons[0].Enable);
    Assert.Equal(TE.GameObjState.broken, fest.ObjState);
    Assert.Equal(10, GameRes.Instance.Gold);
    // Giving the gold back and running a frame enables the button again.
    GameRes.Instance.AddGold(90);
    Runner.Frames(1);
    Assert.True(Runner.Click("btn0"));
    Assert.Equal(TE.GameObjState.process, fest.ObjState);
    Assert.Equal(80, GameRes.Instance.Gold);
    Runner.Wait(0.5f);
    // A press while the worker walks cancels the repair and returns the 20 gold.
    Assert.True(Runner.Click("btn0"));
    Assert.Equal(TE.GameObjState.broken, fest.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 4);
    // The festival is still broken after the worker is home, so the cancel holds.
    Runner.Wait(3);
    Assert.Equal(TE.GameObjState.broken, fest.ObjState);

    var tower = Site<WaterTower>("waterTower");
    Do("waterTower", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    Runner.Wait(0.5f);
    Assert.True(Runner.Click("btn0"));
    Assert.Equal(TE.GameObjState.broken, tower.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 4);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void DismissedDancerStopsTheDanceAndTheMusicGoesOn()
  {
    Festival fest = BuiltFestival();
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);
    Do("festival", "btn0");
    Until(() => Field<bool>(fest, "isDancing"), 3);
    Assert.False(Music.Instance.source.isPlaying);
    Runner.Wait(2);
    // btn1 dismisses the dancer: the dance stops and the music resumes at once, and no treasure
    // drops afterwards.
    Assert.True(Runner.Click("btn1"));
    Assert.False(Field<bool>(fest, "isDancing"));
    Assert.True(Music.Instance.source.isPlaying);
    Until(() => GameRes.Instance.AvailableWorkers == 1, 3);
    Runner.Wait(4);
    Assert.False(Treasure());

    // The dance can start again, and a treasure then drops within five seconds.
    Assert.True(Runner.Click("btn0"));
    Until(() => Field<bool>(fest, "isDancing"), 3);
    Assert.False(Music.Instance.source.isPlaying);
    Until(Treasure, 5);
    Assert.Equal(0, Engine.Errors);
  }
}
