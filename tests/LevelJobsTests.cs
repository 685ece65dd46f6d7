/*
 * Plays whole levels through clicks and waits, and checks how the level's parts meet: finishing
 * the tasks, saved profile progress, the credits after the last level, the worker path graph and
 * hover icons. MeetTasks is the shared sequence that meets level 1's tasks, and the last level's
 * tasks in the credits test. It needs the worker hired first and each tree's wood picked up before
 * the next wait. The path test also searches from an unreachable ring on a pool thread with a
 * timeout, so a search that does not end fails the test instead of hanging it.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The jobs that join a level's parts: the path graph, the tasks, the end of a level, the closing
// credits, hover feedback.
public class LevelJobsTests : GameTest
{
  // Hire a worker and gather 20 wood from two trees: level 1's tasks.
  static void MeetTasks()
  {
    Runner.Click("townHall");
    Runner.Click("btn0");
    // The wait gives the hire time to finish before the first tree is clicked.
    Runner.Wait(4);
    Runner.Click("tree1");
    Runner.Wait(6);
    // Picking up each tree's 10 wood makes up the 20 the wood task asks for.
    PickWood();
    Runner.Click("tree2");
    Runner.Wait(8);
    PickWood();
    Runner.Wait(1);
  }

  static void PickWood()
  {
    // First throws when no wood drop is lying there, so a cut that has not finished fails here.
    PickUp(new[] { Taken().First(d => d.Type == dRes.ResType.Wood) });
  }

  [Fact]
  public void LevelCompleteIsSavedAndOpensTheNext()
  {
    PlayFirstLevel();
    Runner.Wait(18);
    // Clicking tutorText after the opening events dismisses the tutorial text, so the tasks can be
    // done.
    Runner.Click("tutorText");
    Runner.Wait(1);
    MeetTasks();
    Assert.True(TaskMan.Instance.taskList.TrueForAll(t => t.complete));
    // The state is already endLevel when the last task is met; the end message appears within
    // three more seconds.
    Assert.Equal(dMain.gameState.endLevel, dMain.Instance.state);
    Runner.Wait(3);
    Assert.True(Shows("Level complete!"));
    Runner.Click("endOkBtn");
    Runner.Wait(3);
    ProfileProgressItem first = G.curProfile.CurProgress.items[0];
    Assert.Equal(1, first.tryCnt);
    Assert.Equal(3, first.stars);
    // The best time depends on the run's timing, so only its range is checked: above 0 and below
    // 90.
    Assert.True(first.bestTime > 0 && first.bestTime < 90);
    Assert.Equal(1, G.curProfile.CurProgress.lastLvl);
    Assert.True(Shows("Level 2"));
    // The try count must also be written to the profile file on disk, not just kept in the profile
    // in memory.
    Assert.Contains("<tryCnt>1</tryCnt>", File.ReadAllText(ProfileFile));

    // the achievement earned is announced and kept
    Assert.Equal(1, G.curProfile.achieve.complete_1_1);
    Assert.True(Shows("First step"));
    Assert.True(AchieveList.Instance.items[40].isEarned);
  }

  [Fact]
  public void CreditsRunAfterTheLastLevelThenTheMap()
  {
    ToMenu();
    NewPlayer("Ann");
    // Marks the first 55 levels as tried, so the map opens level 56, as asserted below.
    for (int i = 0; i < 55; i++) G.curProfile.CurProgress.items[i].tryCnt = 1;
    G.curProfile.CurProgress.CountStars();
    Runner.Click("playBtn");
    Runner.Wait(4);
    Runner.Click("mapPlay");
    Runner.Wait(2);
    Assert.Equal(56, LevelInfo.Instance.level);
    MeetTasks();
    Runner.Wait(5);
    Runner.Click("endOkBtn");
    Runner.Wait(3);
    // If it fails, the message lists everything Runner.Look reports on screen.
    Assert.True(Shows("The journey is over, Ann."), string.Join("\n", Runner.Look()));
    Runner.Click("historySkip");
    Runner.Wait(3);
    Assert.Equal(dMain.gameState.lastScene, dMain.Instance.state);
    Runner.Wait(1);
    Assert.True(Shows("Game design"));
    // The credits run for nearly 38 seconds; then the game is back at the main menu and the
    // credits object is gone.
    Runner.Wait(38);
    Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
    Assert.Null(GameObject.Find("credits"));
    Assert.True(Shows("All stars:"));
    Assert.False(G.Fade.sprite.renderer.enabled);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public async System.Threading.Tasks.Task WorkersTakeTheShortestWayOnTheLaidGraphAndComeHome()
  {
    InLevel(2);
    dPath path = G.Work.path;
    Assert.True(path.Nodes.Count > 10);
    Assert.Equal(new Vector2(512, 230), path.Nodes[0]);
    int tree = path.GetNearest(Runner.Find("tree3").transform.position);
    // The expected way runs through the two nodes laid just before tree3's node. For example, if
    // that node is 12, the result is {10, 11, 12}.
    Assert.Equal(new[] { tree - 2, tree - 1, tree }, path.FindPath(tree, 0, 0, path.Nodes[0]));

    DMove worker = G.Work.Workers[0];
    Runner.Click("tree3");
    // The worker leaves at once on the click, is free about nine seconds later, and stands on node
    // 0 five seconds after that.
    Assert.Equal(DMove.WorkerState.toTarget, worker.State);
    Runner.Wait(9);
    Assert.True(worker.IsFree);
    Runner.Wait(5);
    Assert.Equal(DMove.WorkerState.atBase, worker.State);
    Assert.Equal(path.Nodes[0], worker.move.CurPos);

    // From a ring of three points joined to nothing else there is no way home, and the search ends.
    int r0 = path.AddPoint(new Vector2(900, 700)), r1 = path.AddPoint(new Vector2(950, 700)), r2 = path.AddPoint(new Vector2(925, 740));
    path.AddArc(r0, r1);
    path.AddArc(r1, r2);
    path.AddArc(r2, r0);
    // Init runs after the ring's points and arcs are added and before the search.
    path.Init();
    // The search runs on a pool thread and races a 5-second delay. Getting the search back from
    // WhenAny means it ended in time, and a null result means no way was found.
    var search = System.Threading.Tasks.Task.Run(() => path.FindPath(0, r0, r0, path.Nodes[r0]));
    Assert.Same(search, await System.Threading.Tasks.Task.WhenAny(search, System.Threading.Tasks.Task.Delay(5000)));
    Assert.Null(await search);
  }

  [Fact]
  public void TasksAreShownAndTickedAsTheyAreMet()
  {
    InLevel(2);
    Assert.True(Shows("Gather 20 wood"));
    Assert.True(Shows("Have 2 workers (1 left)"));
    task wood = TaskMan.Instance.taskList[0];
    Assert.False(wood.checkSpr.renderer.enabled);
    // Adding 20 wood meets the task and shows the tick at once, without any frames run.
    GameRes.Instance.AddWood(20);
    Assert.True(wood.complete && wood.checkSpr.renderer.enabled);
    // The task manager stays incomplete while the workers task is still unmet.
    Assert.False(TaskMan.Instance.complete);
    // Spending back below 20 wood undoes the task, and the level stays in play.
    GameRes.Instance.SpendWood(5);
    Assert.False(wood.complete);
    Assert.Equal(dMain.gameState.gameProcess, dMain.Instance.state);
  }

  [Fact]
  public void HoverShowsIconsAndTheCursorFollows()
  {
    InLevel(2);
    var icon = Runner.Find("trees").GetComponentInChildren<ActionIcon>();
    Vector3 tree = Runner.Find("tree1").transform.position;
    // Moves the mouse to the tree's screen position, derived from its world position with the same
    // scale and offset used for the crystal below.
    Engine.MouseTo(tree.x * 1.40625f + 240, tree.y * 1.40625f);
    Runner.Frames(2);
    Assert.True(icon.IsShown);
    Assert.Equal(38, icon.GetComponent<tk2dSprite>().spriteId);
    // The cursor sprite takes the tree's x and y but keeps its own depth.
    Assert.Equal(new Vector3(tree.x, tree.y, G.Curs.sprite.transform.position.z), G.Curs.sprite.transform.position);

    var crystal = Runner.Find("crystal").GetComponentInChildren<ActionIcon>();
    Vector3 c = Runner.Find("crystal").transform.position;
    // A point 25 units right of the crystal is within its hover area, and moving there hides the
    // tree's icon.
    Engine.MouseTo((c.x + 25) * 1.40625f + 240, c.y * 1.40625f);
    Runner.Frames(2);
    Assert.False(icon.IsShown);
    Assert.True(crystal.IsShown);
  }
}
