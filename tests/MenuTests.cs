/*
 * Drives the game through the host's Runner and Engine by clicking named objects, waiting and
 * stepping frames, then checks the shared state in dMain, G and the profile file on disk. Most
 * tests begin with ToMenu and a new player, so later steps find a current profile and a greeting.
 * Some tests move a file aside or redirect console output and restore it afterwards, because other
 * tests read the same splash file and standard output.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The jobs out of a level, each from the start as the host runs it.
public class MenuTests : GameTest
{
  /// <summary>
  /// Reaches the main menu with a current player; the default name Ann is what later greeting
  /// checks such as "Hello, Ann!" expect.
  /// </summary>
  static void ToMainMenu(string name = "Ann")
  {
    ToMenu();
    NewPlayer(name);
  }

  /// <summary>
  /// Clicks play and waits four steps so the map has finished opening before any item on it is
  /// clicked.
  /// </summary>
  static void OpenMap()
  {
    Runner.Click("playBtn");
    Runner.Wait(4);
  }

  [Fact]
  public void StartShowsSplashThenMenu()
  {
    // Right after start the state must still be splash; the eight-step wait covers the splash,
    // after which the menu exists and the fade sprite is hidden.
    Runner.Start();
    Assert.Equal(dMain.gameState.splash, dMain.Instance.state);
    Runner.Wait(1);
    Renderer splash = GameObject.Find("splashImage").GetComponent<Renderer>();
    Assert.True(splash.enabled && splash.material.mainTexture != null);
    Runner.Wait(8);
    Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
    Assert.NotNull(GameObject.Find("menu"));
    Assert.False(G.Fade.sprite.renderer.enabled);
  }

  [Fact]
  public void StartGoesOnWithoutASplashImage()
  {
    // The splash image is moved aside and restored in finally, so a failed assertion still leaves
    // the file for other tests; the game must reach the menu without logging an error.
    string splash = Path.Combine(Application.dataPath, "Splash", "splash_0.jpg"), away = splash + ".away";
    File.Move(splash, away);
    try
    {
      ToMenu();
      Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
      Assert.Equal(0, Engine.Errors);
    }
    finally { File.Move(away, splash); }
  }

  [Fact]
  public void FirstPlayerIsCreatedAndKeptBetweenRuns()
  {
    ToMenu();
    // An empty name must not create a player, so noProfile stays true.
    EnterName("");
    Assert.True(G.Profile.noProfile);
    NewPlayer("Ann");
    Assert.Equal("Ann", G.curProfile.userName);
    Assert.Contains("<userName>Ann</userName>", File.ReadAllText(ProfileFile));
    Assert.True(Shows("Hello, Ann!"));

    // Clearing both statics and starting again shows that the player comes back from the saved
    // file, not from memory.
    G.curProfile = null;
    G.Profile = null;
    Runner.Start();
    Assert.Equal("Ann", G.curProfile.userName);
    Assert.False(G.Profile.noProfile);
  }

  [Fact]
  public void PlayersAreAddedSwitchedAndDeleted()
  {
    ToMainMenu();
    // Mute is set on Ann before switching, so switching back to her later must reapply it to the
    // music source.
    G.curProfile.options.mute = true;
    Runner.Click("changePlayerBtn");
    Runner.Click("addPlayer2");
    // Ann already exists, so this entry is refused and the list keeps one item.
    EnterName("Ann");
    Assert.Single(G.Profile.profile.items);
    EnterName("Bob");
    Assert.Equal("Bob", G.curProfile.userName);

    Runner.Click("player1");
    Runner.Click("playersOk");
    Assert.Equal("Ann", G.curProfile.userName);
    Assert.True(Shows("Hello, Ann!"));
    Assert.True(GameObject.Find("music").GetComponent<AudioSource>().mute);

    Runner.Click("changePlayerBtn");
    Runner.Click("deletePlayer1");
    // Cancel leaves both players; only OK deletes, and the deletion must also reach the saved
    // file.
    Runner.Click("ynCancel");
    Assert.Equal(2, G.Profile.profile.items.Count);
    Runner.Click("deletePlayer1");
    Runner.Click("ynOk");
    Assert.Equal("Bob", G.Profile.profile.items.Single().userName);
    Assert.DoesNotContain("Ann", File.ReadAllText(ProfileFile));
    // With one player left the delete button is hidden, so this click must not open the confirm
    // question.
    Runner.Click("deletePlayer1"); // hidden with one player left
    Assert.False(Shows("Delete this player?"));
  }

  [Fact]
  public void OptionsAreStoredSavedAndApplied()
  {
    ToMainMenu();
    Runner.Click("optionsBtn");
    Assert.Equal(dProfile.defMusicVolume, GameObject.Find("music").GetComponent<AudioSource>().volume);
    Assert.Equal(dProfile.defEffectVolume, Effect.Instance.sources[0].volume);
    // Clicks at fixed screen points move the volume settings; the checks below expect music 0.8
    // and effects 0.1 to two decimals.
    Runner.ClickAt(620, 500);
    Runner.ClickAt(480, 450);
    Runner.Click("muteCheck");
    Runner.Click("cursorCheck");
    Runner.Click("fullscreenCheck");
    Runner.Click("optionsClose");

    // Options must land in the profile, in the saved file and in the running game: music volume,
    // system cursor, and windowed mode at 1024 wide.
    ProfileOptions o = G.curProfile.options;
    Assert.Equal(0.8f, o.music, 2);
    Assert.Equal(0.1f, o.effects, 2);
    Assert.True(o.mute && !o.cursor && !o.fullscreen);
    Assert.Contains("<mute>true</mute>", File.ReadAllText(ProfileFile));
    Assert.Equal(0.8f, GameObject.Find("music").GetComponent<AudioSource>().volume, 2);
    Assert.False(G.Curs.CustomCursor);
    Assert.False(Screen.fullScreen);
    Assert.Equal(1024, Screen.width);
  }

  [Fact]
  public void ScreenMapsTheMouseAndForcesFullscreenWhenSmall()
  {
    ToMainMenu();
    Assert.True(Screen.fullScreen);
    // A click at the screen centre must map to the same 512,384 menu point, with a horizontal
    // offset mdx of 240.
    Runner.ClickAt(512, 384);
    Assert.Equal(new Vector2(512, 384), dMain.mousePos);
    Assert.Equal(240, dScreen.Instance.mdx);

    // With only 800x600 and 1024x768 offered and Init run again, turning fullscreen off is
    // expected to be refused.
    Engine.SetResolutions(new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 });
    dScreen.Instance.Init();
    dScreen.Instance.FullScreen = false;
    Assert.True(Screen.fullScreen);
  }

  [Fact]
  public void AuthorsPageOpensAndCloses()
  {
    ToMainMenu();
    Runner.Click("authorsBtn");
    Runner.Wait(4);
    Assert.True(GameObject.Find("authorsPage").GetComponent<Renderer>().enabled);
    Runner.Click("authorsBack");
    Runner.Wait(3);
    Assert.False(GameObject.Find("authorsPage").GetComponent<Renderer>().enabled);
    Assert.True(Shows("Hello, Ann!"));
  }

  [Fact]
  public void AchievementsBookShowsEarnedItemsAndPoints()
  {
    ToMainMenu();
    // Marking the first level complete is expected to give 20 points and show that achievement two
    // pages further on.
    G.curProfile.achieve.complete_1_1 = 1;
    Runner.Click("achievementsBtn");
    Runner.Wait(4);
    Assert.True(Shows("Points: "));
    Assert.Equal("20", GameObject.Find("pointsCount").GetComponent<tk2dTextMesh>().text);
    Assert.True(Shows("Green Valley stars"));
    Runner.Click("achieveNext");
    Runner.Click("achieveNext");
    Assert.True(Shows("Complete the first level"));
    Assert.False(Shows("Green Valley stars"));
    var earned = Achievements.Instance.items[40];
    // Sprite ids 36 and 38 tell the earned item apart from the next one.
    Assert.Equal(36, earned.star.spriteId);
    Assert.Equal(38, Achievements.Instance.items[41].star.spriteId);
  }

  [Fact]
  public void QuitAsksAndEndsOnYes()
  {
    ToMainMenu();
    Runner.Click("exitBtn");
    Assert.True(Shows("Quit the game?"));
    Vector3 ok = Runner.Find("ynOk").transform.position;
    // Maps OK's position to screen pixels with the scale and the 240 offset used by the screen;
    // the press starts on OK but the release happens at 0,0, which must not count as a click.
    Engine.MouseTo(ok.x * 1.40625f + 240, ok.y * 1.40625f); // pressed on OK, released off it
    Runner.Frames(1);
    Engine.MouseDown();
    Runner.Frames(1);
    Engine.MouseTo(0, 0);
    Engine.MouseUp();
    Runner.Frames(1);
    Assert.False(Engine.Quitted);
    Runner.Click("ynCancel");
    Assert.False(Engine.Quitted);
    Runner.Click("exitBtn");
    Runner.Click("ynOk");
    Assert.True(Engine.Quitted);
  }

  [Fact]
  public void MapShowsLevelInfoAndRefusesLockedLevels()
  {
    ToMainMenu();
    // One try with a best time of 65 seconds must show as 01:05, and CountStars is rerun so the
    // star total 3/168 includes it.
    G.curProfile.CurProgress.items[0].tryCnt = 1;
    G.curProfile.CurProgress.items[0].bestTime = 65;
    G.curProfile.CurProgress.CountStars();
    OpenMap();
    Assert.True(Shows("Level 2"));
    Runner.Click("mapItem(Clone)", 0);
    Assert.True(Shows("Level 1"));
    Assert.True(Shows("Best time: 01:05"));
    Assert.True(Shows("3/168"));
    // Clicking a locked item must leave the info on level 1.
    Runner.Click("mapItem(Clone)", 5);
    Assert.True(Shows("Level 1"));
    Runner.Click("nextSeason");
    Assert.True(Shows("Underground"));
  }

  [Fact]
  public void ExpertModeSwitchesProgressAfterYes()
  {
    ToMainMenu();
    OpenMap();
    // Cancel keeps normal mode; OK switches to the expert progress object and saves it, and a
    // further click switches back with no answer given.
    Runner.Click("expertMode");
    Runner.Click("ynCancel");
    Assert.Equal(ProfileItem.ProgrMode.normal, G.curProfile.Mode);
    Runner.Click("expertMode");
    Runner.Click("ynOk");
    Runner.Wait(1);
    Assert.Equal(ProfileItem.ProgrMode.expert, G.curProfile.Mode);
    Assert.Same(G.curProfile.progrExpert, G.curProfile.CurProgress);
    Assert.Contains("<Mode>expert</Mode>", File.ReadAllText(ProfileFile));
    Runner.Click("expertMode");
    Runner.Wait(1);
    Assert.Equal(ProfileItem.ProgrMode.normal, G.curProfile.Mode);

    // Leaving the map and cancelling quit must not change the mode.
    Runner.Click("mapBack");
    Runner.Wait(3);
    Runner.Click("exitBtn");
    Runner.Click("ynCancel");
    Assert.Equal(ProfileItem.ProgrMode.normal, G.curProfile.Mode);
  }

  [Fact]
  public void StoryPagesStepAndSkip()
  {
    ToMainMenu();
    OpenMap();
    Runner.Click("mapPlay");
    Assert.True(Shows("Once upon a time, in a green valley, Ann"));
    // Clicking the picture steps a page; skip closes the story and, after a wait, level 1 is
    // loaded.
    Runner.Click("historyImage");
    Assert.True(Shows("The river rose"));
    Runner.Click("historySkip");
    Assert.False(Shows("The river rose"));
    Runner.Wait(2);
    Assert.Equal(1, Site<LevelInfo>("levelInfo").level);
  }

  [Fact]
  public void SurveyBuildReadsLinkCapsMapAndAsks()
  {
    // ToMenu(true) starts the survey build, which reads a survey link and keeps its own profile
    // file.
    ToMenu(true);
    NewPlayer("Ann");
    Assert.Equal("https://example.com/survey", dMain.Instance.surveyLink);
    Assert.Contains("_Survey", ProfileFile);
    // Twenty tried levels are still expected to leave the map at level 11.
    for (int i = 0; i < 20; i++) G.curProfile.CurProgress.items[i].tryCnt = 1;
    G.curProfile.CurProgress.CountStars();
    OpenMap();
    Assert.Equal(11, Map.curLevel);
    Runner.Click("mapPlay");
    Runner.Wait(2);
    Runner.Key(KeyCode.Escape);
    Runner.Click("mapBtn");
    Runner.Click("ynOk");
    Runner.Wait(2);
    Assert.True(Shows("Thank you for playing!"));
    // Console output is captured around the final OK to check that the survey link is opened as
    // the game quits, then restored.
    var output = new StringWriter();
    Console.SetOut(output);
    Runner.Click("ynOk");
    Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    Assert.True(Engine.Quitted);
    Assert.Contains("open url: https://example.com/survey", output.ToString());
  }

  [Fact]
  public void FrameCounterShowsTheRate()
  {
    ToMenu();
    var fps = GameObject.Find("fpsText").GetComponent<tk2dTextMesh>();
    // The counter text is expected with two decimals and not in red.
    Assert.Equal("30.00 FPS", fps.text);
    Assert.NotEqual(Color.red, fps.color);
  }
}
