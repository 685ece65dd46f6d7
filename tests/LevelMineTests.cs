using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The lamps, the fire, the hydrants and the mines of a level, by clicks on the host's sites and
// the panel's buttons.
public class LevelMineTests : GameTest
{
  // The achievement counters run on from level to level when a level is opened on its own:
  // those of this level are counted from its start.
  int[] achievedBefore;

  void OpenLevel(int level)
  {
    InLevel(level);
    achievedBefore = (int[])Achieve.info.Clone();
  }

  int Achieved(Achieve.Types type) { return Achieve.info[(int)type] - achievedBefore[(int)type]; }

  // Runs frames until done (at most max seconds); collects the drops made meanwhile near the
  // site named (the mines drop just below them).
  static List<DropProduct> Until(System.Func<bool> done, float max = 20, string site = null)
  {
    List<DropProduct> made = Watch(done, max, site);
    Assert.True(done());
    return made;
  }

  static List<DropProduct> Watch(System.Func<bool> done, float max, string site)
  {
    var made = new List<DropProduct>();
    Vector2 at = site == null ? Vector2.zero : (Vector2)Runner.Find(site).transform.position;
    for (float t = 0; t < max && !done(); t += Runner.Step)
    {
      var free = G.Drop.ProductList.Where(d => d.canUse).ToList();
      Runner.Frames(1);
      made.AddRange(free.Where(d => !d.canUse && ((Vector2)d.sprite.transform.position - at).magnitude < 80));
    }
    return made;
  }

  static string Dropped(List<DropProduct> drops)
  {
    return string.Join(" ", drops.Select(d => d.Type + " " + d.Count));
  }

  // Picks up the drops lying by the mines (west of the town hall), each where it lies.
  static void PickUp()
  {
    PickUp(Taken().Where(d => d.sprite.transform.position.x < 460));
  }

  [Fact]
  public void LampsAreLitOpeningTheFogAndTheFireIsLit()
  {
    OpenLevel(41);
    Lamp lamp1 = Site<Lamp>("lamp1"), lamp2 = Site<Lamp>("lamp2"), fire = Site<Lamp>("fire");
    FogHole hole = lamp1.holes[0];
    Mesh fog = Runner.Find("fog").GetComponent<MeshFilter>().mesh;
    int[] tri = fog.triangles;
    Vector3[] v = fog.vertices;
    Assert.Equal(32 * 24 * 4 * 3, tri.Length);
    // Every triangle faces the same way, so that none is culled.
    Assert.Single(Enumerable.Range(0, tri.Length / 3).Select(i => {
      Vector3 a = v[tri[3 * i]], b = v[tri[3 * i + 1]], c = v[tri[3 * i + 2]];
      return System.Math.Sign((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)); }).Distinct());
    Assert.False(hole.enable);
    Runner.Click("lamp2");
    Assert.False(Shows("objectName: Lamp"));

    Do("lamp1", "btn0");
    Assert.Equal(TE.GameObjState.process, lamp1.ObjState);
    Assert.Equal(80, GameRes.Instance.Gold);
    Until(() => lamp1.ObjState == TE.GameObjState.normal);
    Assert.True(lamp1.built);
    Assert.True(hole.enable && hole.sprite.renderer.enabled);
    Runner.Wait(1.5f);
    Assert.Equal(120, hole.radius);
    Assert.Equal(1, Info(TaskMan.TaskType.buildAllLamp));

    // The first lamp's light reaches the second one, which shows where the airship lies.
    Do("lamp2");
    Assert.True(Shows("objectName: Lamp"));
    Runner.Click("btn0");
    Until(() => lamp2.ObjState == TE.GameObjState.normal);
    Assert.Equal(2, Info(TaskMan.TaskType.buildAllLamp));
    Assert.True(lamp2.holes[0].enable);
    Runner.Wait(2.1f);
    Assert.Equal(1, Info(TaskMan.TaskType.findAirship));
    Assert.Equal(1, Achieved(Achieve.Types.findAirship));

    GameRes.Instance.AddWood(5);
    Do("fire", "btn0");
    Assert.Equal(0, GameRes.Instance.Wood);
    Until(() => fire.ObjState == TE.GameObjState.normal);
    Assert.True(fire.ps.isPlaying);
    Assert.Equal(1, Info(TaskMan.TaskType.lightFire));
    Assert.Equal(2, Info(TaskMan.TaskType.buildAllLamp));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void LightingWithoutTheCostIsRefusedAndCancelRefunds()
  {
    OpenLevel(41);
    Lamp lamp = Site<Lamp>("lamp1"), fire = Site<Lamp>("fire");
    Do("fire");
    Assert.False(G.GI.Buttons[0].Enable);
    Runner.Click("btn0");
    Runner.Wait(0.5f);
    Assert.Equal(TE.GameObjState.broken, fire.ObjState);
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);

    Do("lamp1", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    Runner.Click("btn0");
    Assert.Equal(TE.GameObjState.broken, lamp.ObjState);
    Assert.Equal(100, GameRes.Instance.Gold);
    Runner.Wait(3);
    Assert.Equal(TE.GameObjState.broken, lamp.ObjState);
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);
    Assert.Equal(0, Info(TaskMan.TaskType.buildAllLamp));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void HydrantsPutOutTheirFires()
  {
    OpenLevel(50);
    Hire();
    Hydrant first = Site<Hydrant>("hydrant1");
    ParticleSystem[] flames = first.fireRoot.GetComponentsInChildren<ParticleSystem>();
    Do("hydrant1", "btn0");
    Assert.Equal(TE.GameObjState.process, first.ObjState);
    Assert.Equal(0, GameRes.Instance.AvailableWorkers);
    Until(() => first.ObjState == TE.GameObjState.normal);
    // Its two workers stood each on a node of its own.
    Assert.Equal("355,445 375,440", string.Join(" ", G.Work.Workers.Select(w => w.move.CurPos)
      .Select(p => p.x + "," + p.y).OrderBy(p => p)));
    Assert.Equal(82, first.GetComponent<tk2dSprite>().spriteId);
    Assert.All(flames, ps => Assert.True(!ps.isPlaying && ps.emissionRate == 0));
    Assert.Equal(1, Info(TaskMan.TaskType.extinguishFire));
    Assert.Equal(0, Achieved(Achieve.Types.extinguishFire));

    Do("hydrant2", "btn0");
    Do("hydrant3", "btn0");
    Assert.Equal(20, GameRes.Instance.Gold);
    Until(() => Info(TaskMan.TaskType.extinguishFire) == 3);
    Assert.Equal(1, Achieved(Achieve.Types.extinguishFire));
    Assert.True(AchieveList.Instance.items[46].isEarned);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void MinesAreWorkedUntilEmpty()
  {
    OpenLevel(9);
    Mine gold = Site<Mine>("goldMine"), farm = Site<Mine>("fruitFarm"), forester = Site<Mine>("forester");
    tk2dSprite goldSprite = gold.GetComponent<tk2dSprite>();
    Assert.Equal(TE.GameObjState.broken, gold.ObjState);
    Do("goldMine", "btn0");
    Assert.Equal(80, GameRes.Instance.Gold);
    Until(() => gold.ObjState == TE.GameObjState.normal);
    Assert.Equal(gold.siNormal, goldSprite.spriteId);

    Do("goldMine", "btn0");
    Assert.True(Shows("mineBalance: Gold left: 30"));
    Assert.Equal("Gold 10", Dropped(Until(() => gold.amountRes < 30, 5, "goldMine")));
    Assert.True(Shows("mineBalance: Gold left: 20"));
    Assert.Equal("Gold 10 Gold 10", Dropped(Until(() => gold.amountRes == 0, 8, "goldMine")));
    Assert.True(Shows("mineEmpty: The gold mine is empty"));
    Assert.False(Shows("mineBalance"));
    Runner.Wait(1);
    Assert.Equal(gold.siNoRes, goldSprite.spriteId);
    PickUp();
    Assert.Equal(110, GameRes.Instance.Gold);
    Assert.Equal(30, Achieved(Achieve.Types.mineGold));
    Assert.Equal(1, Achieved(Achieve.Types.emptyGoldMine));

    // The fruit farm's trees grow bare as its food runs out.
    Do("fruitFarm", "btn0");
    tk2dSprite farmSprite = farm.GetComponent<tk2dSprite>();
    Until(() => farm.amountRes == 20);
    Assert.Equal(farm.sprIdState[2], farmSprite.spriteId);
    Until(() => farm.amountRes == 10);
    Assert.Equal(farm.sprIdState[1], farmSprite.spriteId);
    Until(() => farm.amountRes == 0);
    Assert.Equal(farm.siNoRes, farmSprite.spriteId);
    Runner.Wait(1);
    PickUp();
    Assert.Equal(80, GameRes.Instance.Food);
    Assert.Equal(30, Achieved(Achieve.Types.mineFood));

    // The forester's lamp burns while he works, and he comes out before each load of wood.
    Do("forester", "btn0");
    Runner.Wait(3);
    Assert.Equal("lamp_loop", forester.lampAnim.CurrentClip.name);
    Assert.True(forester.bodyAnim.Playing);
    Assert.Equal("Wood 10 Wood 10", Dropped(Until(() => forester.amountRes == 0, 12, "forester")));
    Assert.False(forester.lampAnim.renderer.enabled);
    Assert.Equal(forester.siNoRes, forester.GetComponent<tk2dSprite>().spriteId);
    Assert.Equal(1, Achieved(Achieve.Types.emptyGoldMine)); // the gold mine alone
    Runner.Wait(3);
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void WorkersAreInvitedAndSentAwayOneByOne()
  {
    OpenLevel(9);
    Hire();
    Mine farm = Site<Mine>("fruitFarm");
    Do("fruitFarm", "btn0", "btn0");
    Assert.Equal(0, GameRes.Instance.AvailableWorkers);
    Assert.False(G.GI.Buttons[0].Enable);
    Runner.Wait(0.1f);
    Assert.True(Shows("hint: No free workers"));
    Assert.Equal("Food 20", Dropped(Until(() => farm.amountRes < 30, 5, "fruitFarm")));

    Runner.Click("btn1");
    Assert.Equal(1, farm.GetComponent<DPlace>().WorkersIn);
    Runner.Click("btn1");
    Assert.Equal(0, farm.GetComponent<DPlace>().WorkersIn);
    Assert.Empty(Watch(() => false, 3, "fruitFarm"));
    Assert.Equal(10, farm.amountRes);
    Assert.Equal(2, GameRes.Instance.AvailableWorkers);

    // The farm runs out while a second worker is still on his way in: both go home, work stops.
    Runner.Click("btn0");
    Until(() => farm.produceProgress.Progress > 0.6f);
    Runner.Click("btn0");
    Assert.Equal("Food 10", Dropped(Until(() => farm.amountRes == 0, 5, "fruitFarm")));
    Runner.Wait(4);
    Assert.Equal(0, Achieved(Achieve.Types.emptyGoldMine)); // no gold mine
    Assert.Equal(2, GameRes.Instance.AvailableWorkers);
    Assert.True(Shows("mineEmpty: The fruit farm is empty"));
    Assert.Equal(0, Engine.Errors);
  }
}
