/*
 * Visits level 2's gathering sites by clicking them and checks what each visit drops. It finds the
 * drops by watching the shared drop pool for products that change from free to in use near the
 * clicked site. Visit takes a snapshot of the free drops, clicks, then compares a fresh snapshot
 * after each frame. Dropped turns the result into text that tests can compare for equality.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The gathering jobs of a level: trees, drops, gather spots and the lumber, by clicks on the
// host's level layout.
public class LevelGatherTests : GameTest
{
  // Clicks a site and lets the game run until its drops have fallen (at most maxSeconds): the
  // drops taken from the free ones in the meantime that lie near the site.
  static List<DropProduct> Visit(string site, float maxSeconds)
  {
    Vector2 at = Runner.Find(site).transform.position;
    var dropped = new List<DropProduct>();
    // Snapshot of the drops still free; a drop counts as dropped when it was free in the previous
    // snapshot and is no longer, so drops already in use before the click are not counted.
    List<DropProduct> free = G.Drop.ProductList.Where(d => d.canUse).ToList();
    Action look = () => {
      // Compares against the previous snapshot and then refreshes it, so each change from free to
      // used is added once; drops more than 80 units from the site are left out.
      dropped.AddRange(free.Where(d => !d.canUse && ((Vector2)d.sprite.transform.position - at).magnitude < 80));
      free = G.Drop.ProductList.Where(d => d.canUse).ToList();
    };
    Assert.True(Runner.Click(site));
    look();
    // Steps until something drops or maxSeconds of game time pass; if nothing drops the list comes
    // back empty.
    for (float t = 0; t < maxSeconds && dropped.Count == 0; t += Runner.Step) { Runner.Frames(1); look(); }
    // Fifteen more frames catch drops that fall a little later, such as the chest's second
    // product.
    for (int i = 0; i < 15; i++) { Runner.Frames(1); look(); }
    return dropped;
  }

  static string Dropped(List<DropProduct> drops)
  {
    // Sorted by type, so the text does not depend on the order in which the drops fell.
    return string.Join(" ", drops.OrderBy(d => d.Type).Select(d => d.Type + " " + d.Count));
  }

  [Fact]
  public void TreeIsCutForWoodAndLeavesAStump()
  {
    InLevel(2);
    var tree = Runner.Find("tree1").GetComponent<TreeForCut>();
    Assert.Equal("Wood 10", Dropped(Visit("tree1", 6)));
    Assert.Equal(TreeForCut.TreeState_t.cutDown, tree.State);
    Assert.Equal(143, tree.GetComponent<tk2dSprite>().spriteId);
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void DropsArePickedUpByTheMouse()
  {
    InLevel(2);
    List<DropProduct> drops = Visit("chest", 4);
    Assert.Equal("Gold 30 Food 10", Dropped(drops));
    Runner.Wait(1);
    foreach (DropProduct d in drops)
    {
      Vector3 p = d.sprite.transform.position;
      Runner.ClickAt(p.x, p.y);
    }
    // The chest's 30 gold and 10 food bring the level's 100 gold and 50 food to 130 and 60, and
    // the task counters follow the same sums.
    Assert.Equal(130, GameRes.Instance.Gold);
    Assert.Equal(60, GameRes.Instance.Food);
    Assert.Equal(130, TaskMan.Instance.info[(int)TaskMan.TaskType.gold]);
    Assert.Equal(60, TaskMan.Instance.info[(int)TaskMan.TaskType.food]);
    Assert.True(Shows("gold: 130"));
    Assert.True(Shows("dropText: +30"));
    Runner.Wait(1);
    // After the pick-up the drop objects are usable again and hidden.
    Assert.All(drops, d => Assert.True(d.canUse && !d.sprite.renderer.enabled));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void SpotsDropPerVisitAndLumberOpensTheWay()
  {
    InLevel(2);
    // Before the lumber is cleared, a click on the gold vein still leaves the worker available
    // half a second later.
    Assert.True(Runner.Click("goldVein"));
    Runner.Wait(0.5f);
    Assert.Equal(1, GameRes.Instance.AvailableWorkers);

    Assert.Equal("Wood 10", Dropped(Visit("lumber", 8)));
    Assert.Equal(1, TaskMan.Instance.info[(int)TaskMan.TaskType.clearWay]);
    Assert.Equal("Gold 10", Dropped(Visit("goldVein", 5)));
    Assert.Equal("Food 5", Dropped(Visit("mushrooms", 5)));
    Assert.Equal("Food 5", Dropped(Visit("berries", 5)));
    Assert.Equal("Stone 5", Dropped(Visit("crystal", 6)));
    Assert.Equal("Gold 30 Food 10", Dropped(Visit("chest", 5)));
    Assert.Equal(0, Engine.Errors);
  }
}
