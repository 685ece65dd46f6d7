/*
 * Checks a level's life from the map. PlayLevel2 gives level 1 a try and a best time, so the map
 * opens level 2. Tests cover the timer, restart, the pause menu with its options, map and exit
 * choices, the star deadlines and time-out, boot objects made for a level opened alone, and hiring
 * at the town hall.
 */
using UnityEngine;
using Xunit;

// A level from the start: loading, the pause menu, the timer and the town hall.
public class LevelFlowTests : GameTest
{
  // From the map to level 2 (level 1 done), as a player goes.
  static void PlayLevel2()
  {
    ToMenu();
    NewPlayer("Ann");
    G.curProfile.CurProgress.items[0].tryCnt = 1;
    G.curProfile.CurProgress.items[0].bestTime = 100;
    // Level 1 gets one try and a best time of 100 and its stars are recounted, so the map's play
    // button leads to level 2.
    G.curProfile.CurProgress.CountStars();
    Runner.Click("playBtn");
    Runner.Wait(4);
    Runner.Click("mapPlay");
    Runner.Wait(2);
  }

  [Fact]
  public void LevelLoadsWaitsAndRestarts()
  {
    PlayLevel2();
    Assert.Equal(dMain.gameState.gameProcess, dMain.Instance.state);
    Assert.Equal(2, LevelInfo.Instance.level);
    Runner.Wait(3);
    // The timer stays at zero until the first order, however long the level waits.
    Assert.Equal(0, GameTimer.Instance.playTime);
    Do("townHall", "btn0");
    Runner.Wait(1);
    Assert.True(GameTimer.Instance.playTime > 0);

    Runner.Key(KeyCode.Escape);
    Runner.Click("restartBtn");
    Runner.Click("ynOk");
    Runner.Wait(2);
    Assert.Equal(dMain.gameState.gameProcess, dMain.Instance.state);
    Assert.Equal(100, GameRes.Instance.Gold);
    Assert.Equal(0, GameTimer.Instance.playTime);
    // A restart gives back the starting 100 gold and a zero timer, and leaves just one LevelInfo.
    Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(LevelInfo)));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void PauseMenuStopsTimeAndOffersItsChoices()
  {
    PlayLevel2();
    Do("townHall", "btn0");
    Runner.Key(KeyCode.Escape);
    float played = GameTimer.Instance.playTime;
    Runner.Wait(2);
    Assert.Equal(played, GameTimer.Instance.playTime);
    // While paused, the play time stands still and the frame delta is zero.
    Assert.Equal(0, Time.deltaTime);
    Assert.True(dMain.Instance.Pause);
    Runner.Click("resumeBtn");
    Runner.Wait(1);
    Assert.False(dMain.Instance.Pause);
    Assert.True(GameTimer.Instance.playTime > played);

    Runner.Key(KeyCode.Escape);
    Runner.Click("pauseOptionsBtn");
    Assert.True(G.Opt.Visible);
    Runner.Key(KeyCode.Escape);
    Assert.False(G.Opt.Visible);
    Runner.Click("mapBtn");
    Assert.True(Shows("Go back to the map?"));
    // Escape closes the yes/no question as a no, leaving the pause menu open and the game paused.
    Runner.Key(KeyCode.Escape); // Escape answers no
    Assert.True(Shows("Resume"));
    Assert.True(dMain.Instance.Pause);
    Runner.Click("mapBtn");
    Runner.Click("ynOk");
    Runner.Wait(2);
    Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
    Assert.False(G.Fade.sprite.renderer.enabled);
    Assert.Null(GameObject.Find("scene"));
    Assert.Equal(1, G.curProfile.CurProgress.items[1].tryCnt == 0 ? 1 : 0);

    Runner.Click("mapPlay");
    Runner.Wait(2);
    Runner.Key(KeyCode.Escape);
    Runner.Click("pauseExitBtn");
    Runner.Click("ynOk");
    // Confirming exit from the pause menu quits the engine.
    Assert.True(Engine.Quitted);
  }

  [Fact]
  public void StarsFallOnTimeAndTimeRunsOut()
  {
    PlayLevel2();
    Do("townHall", "btn0");
    // Counted from the first order: two stars by 91 seconds, one by 151 seconds, and time is up by
    // 241 seconds.
    Runner.Wait(91);
    Assert.Equal(2, GameTimer.Instance.Stars);
    Runner.Wait(60);
    Assert.Equal(1, GameTimer.Instance.Stars);
    Runner.Wait(90);
    Assert.Equal(dMain.gameState.timeIsUp, dMain.Instance.state);
    Assert.True(Shows("Time is up!"));
    Runner.Click("ynOk");
    Runner.Wait(2);
    Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void LevelOpenedOnItsOwnMakesTheBootObjects()
  {
    InLevel(3);
    Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(dMain)));
    Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GameMenu)));
    Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(YNMessage)));
    Assert.Equal(dMain.gameState.gameProcess, dMain.Instance.state);
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void TownHallHiresAWorkerForItsCost()
  {
    InLevel(3);
    int hired = Achieve.info[(int)Achieve.Types.worker];
    Do("townHall", "btn0");
    // A hire costs 50 of the 100 gold at once.
    Assert.Equal(50, GameRes.Instance.Gold);
    Runner.Wait(2);
    Assert.Single(G.Work.Workers);
    // The new worker is not there after 2 seconds but is by 3.5 seconds, and hiring completes the
    // second task in the list.
    Runner.Wait(1.5f);
    Assert.Equal(2, G.Work.Workers.Count);
    Assert.Equal(2, TaskMan.Instance.info[(int)TaskMan.TaskType.workers]);
    Assert.True(TaskMan.Instance.taskList[1].complete);
    Assert.Equal(hired + 1, Achieve.info[(int)Achieve.Types.worker]);
    Assert.True(Shows("Hire a worker"));
  }
}
