/*
 * Plays levels 3 and 21 to check building places: building, rent, the lab's rent bonus, upgrade,
 * defense, unfreezing, demolition and the sawmill–market exchange. Each test clicks a place and a
 * chain of panel buttons through Do, then steps frames with Until until the place is normal again.
 * Until also returns the drops that appeared on the last frame, Dropped turns them into sorted
 * text for comparison, and NextGold times the rent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The building jobs of a level: build, rent and lab bonus, upgrade and the rest, exchange; by
// clicks on the host's building places and the panel's buttons.
public class LevelBuildingTests : GameTest
{
  static FreePlace Place(string name) { return Runner.Find(name).GetComponent<FreePlace>(); }

  // Runs frames until done (at most max seconds); returns the drops made in the last frame.
  static List<DropProduct> Until(System.Func<bool> done, float max = 20)
  {
    var before = Taken();
    // before is refreshed just ahead of each frame, so the result holds only drops new in the last
    // frame stepped. If done already holds, no frame runs and the list is empty.
    for (float t = 0; t < max && !done(); t += Runner.Step)
    {
      before = Taken();
      Runner.Frames(1);
    }
    Assert.True(done());
    return Taken().Except(before).ToList();
  }

  static string Dropped(List<DropProduct> drops)
  {
    // Sorting by type, then by count, makes the text independent of the order the drops appeared
    // in.
    return string.Join(" ", drops.OrderBy(d => d.Type).ThenBy(d => d.Count).Select(d => d.Type + " " + d.Count));
  }

  // Game seconds until the next gold drop.
  static float NextGold(float max)
  {
    // Each frame is checked on its own, so a gold drop on the first frame gives Runner.Step, not
    // 0. If no gold drops within max seconds, max itself is returned.
    for (float t = 0; t < max; t += Runner.Step)
    {
      var before = Taken();
      Runner.Frames(1);
      if (Taken().Except(before).Any(d => d.Type == dRes.ResType.Gold)) return t + Runner.Step;
    }
    return max;
  }

  [Fact]
  public void HouseIsBuiltOnAFreePlace()
  {
    InLevel(3);
    FreePlace place = Place("place1");
    Do("place1", "btn0", "btn0");
    Assert.Equal(FreePlace.eState.inBuild, place.state);
    // Building the house took 20 of the level's 100 gold as soon as it was ordered.
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.True(Runner.Find("place1/arcProgress/arcBg").GetComponent<Renderer>().enabled);
    Until(() => place.state == FreePlace.eState.normal);
    Assert.Equal(TE.GameObjType.house1, place.ObjType);
    Assert.Equal(5, place.GetComponent<tk2dSprite>().spriteId); // the built cottage's frame
    Assert.Equal(2, Info(TaskMan.TaskType.house1));
    Assert.Equal(3, Info(TaskMan.TaskType.buildAllPlaces));
    Assert.True(Shows("Cottage"));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void HouseRentDropsGoldEveryPeriodAndFasterWithTheLabBonus()
  {
    InLevel(3);
    FreePlace lab = Place("place1");
    Do("place1", "btn1", "btn3");
    // The lab cost 40 (100 down to 60), and while it is built the existing rent still pays about
    // every 8 seconds.
    Assert.Equal(60, GameRes.Instance.Gold);
    Assert.InRange(NextGold(10), 7.8f, 8.1f);
    Until(() => lab.ObjType == TE.GameObjType.lab && lab.state == FreePlace.eState.normal);
    Assert.Equal(1, Info(TaskMan.TaskType.lab));

    Do("place1", "btn0");
    // Single asserts that the lab's job makes exactly one rent bonus drop.
    DropProduct bonus = Until(() => lab.state == FreePlace.eState.normal).Single(d => d.Type == dRes.ResType.BonusRenta);
    Runner.Wait(1.5f);
    Vector3 at = bonus.sprite.transform.position;
    Runner.ClickAt(at.x, at.y);
    Assert.True(Bonus.Instance.isRentaRate);
    // The first call uses up the rent period already running when the bonus began. The second then
    // measures a whole period: about 5 seconds instead of 8.
    NextGold(6);
    Assert.InRange(NextGold(6), 4.9f, 5.1f);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void HouseIsUpgradedDefendedUnfrozenAndDemolishedForHalfItsCost()
  {
    InLevel(21);
    FreePlace house = Place("house1"), frozen = Place("house2");
    // On level 21 the second house starts frozen, in the broken state.
    Assert.Equal(FreePlace.eState.broken, frozen.state);
    Do("house1", "btn0");
    Assert.Equal(FreePlace.eState.inUpgrade, house.state);
    Until(() => house.state == FreePlace.eState.normal);
    Assert.True(house.hasUpgrade);
    Assert.True(house.upgrade.renderer.enabled);
    Do("house1", "btn1");
    Until(() => house.state == FreePlace.eState.normal);
    Assert.True(house.hasDefense);
    Assert.Equal(HouseDefense.housAttach_t.furnace, house.defense.Type);
    Assert.Equal(1, Info(TaskMan.TaskType.house1up));
    Assert.Equal(1, Info(TaskMan.TaskType.house1def));

    Do("house2", "btn0");
    Until(() => frozen.state == FreePlace.eState.normal);
    Assert.Equal(1, Info(TaskMan.TaskType.house2));
    Assert.Equal(80, GameRes.Instance.Gold);
    Assert.Equal(25, GameRes.Instance.Food);

    Do("house1", "btn2");
    // Demolition pays back in separate drops: two of 10 gold and one of 5 food. It also takes the
    // house's build and upgrade tasks back to zero.
    List<DropProduct> refund = Until(() => house.IsPlace);
    Assert.Equal("Gold 10 Gold 10 Food 5", Dropped(refund));
    Assert.Equal(0, Info(TaskMan.TaskType.house1));
    Assert.Equal(0, Info(TaskMan.TaskType.house1up));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void SawmillAndMarketExchangeGoods()
  {
    InLevel(3);
    FreePlace sawmill = Place("place2"), market = Place("place3");
    Do("place2", "btn1", "btn0");
    Until(() => sawmill.ObjType == TE.GameObjType.sawmill && sawmill.state == FreePlace.eState.normal);
    Do("place3", "btn1", "btn1");
    Until(() => market.ObjType == TE.GameObjType.market && market.state == FreePlace.eState.normal);
    // The sawmill and the market together took 60 of the 100 gold.
    Assert.Equal(40, GameRes.Instance.Gold);

    Do("place2");
    Assert.True(Shows("exchange1: 25"));
    Runner.Click("btn0");
    Assert.Equal(40, GameRes.Instance.Food);
    // The exchange yields one drop of 10 wood, which counts toward the stock only once the mouse
    // picks it up.
    DropProduct wood = Until(() => sawmill.state == FreePlace.eState.normal).Single();
    Assert.Equal(dRes.ResType.Wood, wood.Type);
    Assert.Equal(10, wood.Count);
    Runner.Wait(1.5f);
    Runner.ClickAt(wood.sprite.transform.position.x, wood.sprite.transform.position.y);
    Assert.Equal(10, GameRes.Instance.Wood);

    Do("place3", "btn0");
    // The market takes all 10 wood when ordered and later drops 15 food.
    Assert.Equal(0, GameRes.Instance.Wood);
    Assert.Equal("Food 15", Dropped(Until(() => market.state == FreePlace.eState.normal)));
    Assert.Equal(1, Info(TaskMan.TaskType.sawmill));
    Assert.Equal(1, Info(TaskMan.TaskType.market));
    Assert.Equal(0, Engine.Errors);
  }
}
