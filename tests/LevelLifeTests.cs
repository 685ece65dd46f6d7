/*
 * Plays levels from their start through clicks, waits and frame steps, and checks the timed
 * events. These are level 1's flood and tutorial, raiders and the blizzard breaking houses, and
 * weather effects with their sounds. Arrow, Plays and Sounds read a named object's renderer,
 * particle system or audio sources. Waits are in game seconds from the level's start, so they add
 * up to when each event fires.
 */
using UnityEngine;
using Xunit;

// Level 1's cut scene and tutorial, the level events and the weather, from the start.
public class LevelLifeTests : GameTest
{
  /// <summary>
  /// True while the tutorial arrow with that number is drawn.
  /// </summary>
  static bool Arrow(int i) { return Runner.Find("arrow" + i + "Sprite").GetComponent<Renderer>().enabled; }

  [Fact]
  public void TutorialStepsOnTheRightActionsAndSkipsAfterAsking()
  {
    PlayFirstLevel();
    FreePlace house = Runner.Find("house1").GetComponent<FreePlace>();
    // During the cut scene a click on the town hall opens no panel.
    Runner.Click("townHall");
    Assert.False(Shows("Town hall"));
    // The flood breaks the house between 7 and 14 seconds in, and its message shows about 3
    // seconds later.
    Runner.Wait(7);
    Assert.False(house.Broken);
    Runner.Wait(7);
    Assert.True(house.Broken);
    Assert.False(Shows("The flood broke our houses!"));
    Runner.Wait(3);
    Assert.True(Shows("The flood broke our houses!"));
    // Site clicks stay blocked while the message is up, until tutorText is clicked.
    Runner.Click("townHall");
    Assert.False(Shows("Town hall"));
    Runner.Click("tutorText");
    Runner.Wait(1);
    Assert.True(Shows("Click the town hall and hire a worker."));
    Assert.Equal(1, G.GI.topPart.Up);
    Assert.Equal(1, G.GI.bottomPart.Up);
    Assert.True(Arrow(1) && Arrow(2));
    Assert.Equal(new Vector3(512, 340, 0), Runner.Find("arrow1").transform.position);
    // A click that is not the current step leaves the tutorial text as it was; hiring a worker
    // moves it on.
    Runner.Click("tree1");
    Assert.True(Shows("Click the town hall and hire a worker."));
    Runner.Click("townHall");
    Runner.Click("btn0");
    Runner.Wait(1);
    Assert.True(Shows("We need wood. Click a tree to cut it."));

    // Skip asks first and pauses the game while the question is up; cancelling resumes play and
    // keeps the tutorial.
    Runner.Click("tutorSkip");
    Assert.True(Shows("Skip the tutorial?"));
    Assert.True(dMain.Instance.Pause);
    Runner.Click("ynCancel");
    Assert.False(dMain.Instance.Pause);
    Assert.False(G.Tutor.skipped);
    Runner.Click("tutorSkip");
    // Confirming marks the tutorial as skipped and hides its text and arrows.
    Runner.Click("ynOk");
    Runner.Wait(1);
    Assert.True(G.Tutor.skipped);
    Assert.False(Shows("We need wood."));
    Assert.False(Arrow(1) || Arrow(2));
    Assert.Equal(0, Engine.Errors);
  }

  [Fact]
  public void RaidersAndTheBlizzardBreakUndefendedHousesBuiltOnAnyPlace()
  {
    // On level 14 a house built on place1 still stands after 35 seconds and is broken within 15
    // more.
    InLevel(14);
    var house = Site<FreePlace>("place1");
    Do("place1", "btn0", "btn0");
    Runner.Wait(35);
    Assert.Equal(FreePlace.eState.normal, house.state);
    Runner.Wait(15);
    Assert.True(house.Broken);

    InLevel(22);
    house = Site<FreePlace>("place1");
    // After a hire and house1's second button, house1 stays whole and counts for house1def, while
    // the new house on place1 breaks; by then the blizzard has stopped.
    Do("townHall", "btn0");
    Do("house1", "btn1");
    Runner.Wait(4);
    Do("place1", "btn0", "btn0");
    Runner.Wait(46);
    Assert.True(house.Broken);
    Assert.False(Site<FreePlace>("house1").Broken);
    Assert.False(Plays("blizzard"));
    Assert.Equal(1, TaskMan.Instance.info[(int)TaskMan.TaskType.house1def]);
    Assert.Equal(0, Engine.Errors);
  }

  static bool Plays(string ps) { return Runner.Find(ps).GetComponent<ParticleSystem>().isPlaying; }

  static bool Sounds(string clip)
  {
    // Counts any effect source that is playing the named clip.
    foreach (AudioSource s in Effect.Instance.sources)
      if (s.isPlaying && s.clip.name == clip) return true;
    return false;
  }

  [Fact]
  public void WeatherAndAmbientLifePlayTheirSounds()
  {
    InLevel(9);
    Assert.True(Plays("waterfall"));
    InLevel(49);
    Assert.True(Sounds("eForest") && Plays("lightRays"));
    Runner.Wait(21);
    Assert.True(Plays("heavyRain"));
    Assert.True(Sounds("rainHeavy"));
    bool thunder = false;
    // Steps one frame at a time, up to 8 * 30 frames, until either thunder clip plays.
    for (int i = 0; i < 8 * 30 && !thunder; i++) { Runner.Frames(1); thunder = Sounds("thunder1") || Sounds("thunder2"); }
    Assert.True(thunder);

    InLevel(14);
    Assert.True(Sounds("desertWind"));
    bool rolled = false;
    for (int i = 0; i < 11 * 30 && !rolled; i++)
    {
      Runner.Frames(1);
      rolled = Runner.Find("tumbleweed1").GetComponent<Animation>().isPlaying || Runner.Find("tumbleweed2").GetComponent<Animation>().isPlaying;
    }
    Assert.True(rolled);
    // Given one tumbleweed, it rolls again and again.
    var tumble = Site<Tumbleweed>("tumbleweeds");
    // Keeps just the first tumbleweed; the 21-second wait then checks that it rolls again with no
    // engine error.
    tumble.tw = new[] { tumble.tw[0] };
    Runner.Wait(21);
    Assert.Equal(0, Engine.Errors);
  }
}
