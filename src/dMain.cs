/*
 * Runs the game's top-level flow from one persistent object: it publishes per-frame timing and
 * mouse input through static fields, sends each frame's update to the menu or dialog that matches
 * the current gameState, and moves between splash, main menu, levels and the last scene. A
 * transition request stores nextState and shows the fade; OnFaderShow then tears down the old
 * state and starts the next load, and the loader's callback completes the switch. Leaving a level
 * merges and saves achievements, destroys the level's scene root and clears the pause.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class dMain : MonoBehaviour
{
  /// <summary>
  /// Added to Map.curLevel to get the scene index passed to load.LoadLevel; e.g. curLevel 0 loads
  /// scene 2.
  /// </summary>
  private const int levelOffset = 2;

  public enum gameState {
    none = 0,
    splash = 1,
    loadGame = 2,
    mainMenu = 3,
    loadLvl = 4,
    gameProcess = 5,
    endLevel = 6,
    timeIsUp = 7,
    lastScene = 8
  }
  public static dMain Instance; 
  public static float  dt; //теущее время (обновл. каждый кадр)
  public static float  npDt; //текущее время (обновл. каждый кадр), не зависит от паузы
  public static float realDt; //реальное игровое время (обновл. каждый кадр), не зависит от паузы
  public static Vector2  mousePos; //позиция мыши. Нулевая если нет клика
  public static Vector2  niMousePos; //позиция мыши(не зависит от ignoreMouse)
  public static bool isMouseClickDown; //клик мыши произошел в данный кадр
  public static bool isMouseClickUp;	  //отпускание мыши произошло в данный кадр
  public static bool isMouseDown;

  public dSplash splash;
  public dLoading load;
  public MainMenu mainMenu;

  public string surveyLink;
  public bool bfgBuild;
  public bool survey;
  public Lang.langs curLang;
  public Transform sceneTransf; //Объект, содержащий в себе объекты сцены
  public gameState state = gameState.none;
  private gameState nextState;
  private GameMenu gameMenu; //Меню паузы в игре
  private EndLevel endLevel;

  public bool IgnoreMouse { set { ignoreMouse = value; } }
  public bool GuiMouseIgnore { set { guiMouseIgnore = value; } }

  /// <summary>
  /// Pausing sets Time.timeScale to 0, which makes Time.deltaTime, and so dt, zero until the pause
  /// is cleared.
  /// </summary>
  public bool Pause {  
    get { return paused; }
    set { 
      Debug.Log("paused = " + paused); paused = value;
      if (paused) {
        Time.timeScale = 0.0f;
      } else {
        Time.timeScale = 1.0f;
      }
    }
  }
  /// <summary>
  /// Wires the pause menu's resume, restart and go-to-map actions back into this class; it must be
  /// assigned before gameProcess is reached, since Update calls gameMenu.MyUpdate in that state.
  /// </summary>
  public GameMenu _GameMenu { 
    get { return gameMenu; }
    set { 
      gameMenu = value;
      gameMenu.resumeBtn.OnMouseUp = OnGameMenuResumeClick;
      gameMenu.OnRestartLevel = RestartLevel;
      gameMenu.OnGoToMap = GoToMap;
    }
  }
  /// <summary>
  /// Same wiring for the end-of-level panel, which LevelComplete and LeaveLevel use.
  /// </summary>
  public EndLevel _EndLevel {
    set {
      endLevel = value;
      endLevel.okBtn.OnMouseUp = OnEndLevelOkClick;
      endLevel.restartBtn.OnMouseUp = RestartLevel;
    }
  }
  public bool IsLevelStarted { get { return levelStarted; } }

  private dScreen screen;

  bool ignoreMouse; //Игнорировать и последующий сброс нажатия мыши
  bool guiMouseIgnore; //Игнорировать нажатие на gui (mousepos = 0, но is mouseClick - есть)
  bool paused; //Если игра на паузе, то все objMove не передвигаются
  bool levelStarted;
  bool levelComplete;
  bool levelFail;
  float prevRealTime;

  bool isUsedCheats = false;

  //-----------------------------------------------------------------
  void Awake() {
    // Keeps the first instance; any later copy destroys its whole GameObject and skips the rest of
    // Awake.
    if (Instance == null) Instance = this;
    else { Destroy(this.gameObject); return; }

    // Profiles load here, before Start, so dScreen.Init can read the current profile's fullscreen
    // option; dProfile also reads Instance.survey, which is why Instance is set first.
    GetComponent<dProfile>().Init();
    screen = GetComponent<dScreen>();

    // if survey, then get url for redirect
    if (survey && bfgBuild) { 
      // Only the first line of survey.txt is read; it becomes the URL opened on quit.
      string txtUrl = Application.dataPath + "/survey.txt";
      Debug.Log(txtUrl);
      StreamReader reader = new StreamReader(txtUrl);
      surveyLink = reader.ReadLine();
      reader.Close();
      Debug.Log(surveyLink);
    }
    
    dt = 0.0f;
    prevRealTime = 0;
    realDt = 0;
    mousePos = Vector2.zero;
    ignoreMouse = false;
    guiMouseIgnore = false;
    paused = false;
    
    isMouseClickDown = false;
    isMouseClickUp = false;
    isMouseDown = false;

    Lang.LoadData(curLang); 
    

    DontDestroyOnLoad(this);
  }
  void Start() {
    screen.Init(); 
    Debug.Log("main start");

    //С загрузки сцены начинать с MainMenu или с игрового процесса
    state = gameState.splash;
    // The first state depends on which references are assigned: splash if present, else main menu,
    // else straight into the level already in the scene, whose root is looked up and the fade
    // hidden.
    if (splash == null) { state = gameState.mainMenu;
      if (mainMenu == null) { state = gameState.gameProcess;
      }
    }

    if (state == gameState.splash) {
      splash.Show(OnSplashComplete);
    } else if (state == gameState.loadGame) {
      OnSplashComplete();
    } else if (state == gameState.mainMenu) {
      OnLoadGameComplete();
    } else if (state == gameState.gameProcess) {
      sceneTransf = GameObject.Find("scene").transform;
      G.Fade.SetAlpha(1);
      G.Fade.Hide(null);
    }
  }
  //-----------------------------------------------------------------
  void Update() {
    dt = Time.deltaTime;
    npDt = dt;
    // Measured from realtimeSinceStartup, which Time.timeScale does not affect, so realDt keeps
    // running while paused; dShade fades with it.
    realDt = Time.realtimeSinceStartup - prevRealTime;
    prevRealTime = Time.realtimeSinceStartup;
    dCursor.cursorState = 0;
    
    isMouseClickDown = Input.GetMouseButtonDown(0);
    isMouseClickUp = Input.GetMouseButtonUp(0);
    
    if (isMouseClickDown) isMouseDown = true;
    if (isMouseClickUp) isMouseDown = false;

    mousePos = screen.MousePos;
    niMousePos = mousePos;
    // guiMouseIgnore clears niMousePos and leaves mousePos, while ignoreMouse below clears
    // mousePos and leaves niMousePos.
    if (guiMouseIgnore) niMousePos = Vector2.zero; 
    
    if (state == gameState.mainMenu) {
      mainMenu.MyUpdate();
    } else if (state == gameState.gameProcess) {
      gameMenu.MyUpdate();
    } else if (state == gameState.endLevel) {
      endLevel.MyUpdate();
    } else if (state == gameState.timeIsUp) {
      G.YNMess.MyUpdate();
    }

    UseHotKeys();

    G.Shade.MyUpdate();
    G.Fade.MyUpdate();

    // This zeroing comes after the menus, hot keys, shade and fade have been updated, so they
    // still get the real position this frame; code reading mousePos or dt after Update sees zero.
    if (ignoreMouse) mousePos = Vector2.zero;  
    if (paused || levelComplete || levelFail) {
      dt = 0;
      mousePos = Vector2.zero; 
    }
  }
  //-----------------------------------------------------------------
  void OnApplicationQuit() {
    OpenSurveyLink();
  }
  //-----------------------------------------------------------------
  public void StartLevel() {
    if (!levelStarted) {
      levelStarted = true;
      GameTimer.Instance.StartTimer();
    }
  }
  //-----------------------------------------------------------------
  public void LevelComplete() {
    if (LevelInfo.Instance.season == LevelInfo.seasonType.underGround) {
      if (Train.Instance != null) {
        Train.Instance.Move();
      }
    }
    levelStarted = false;
    levelComplete = true;
    // Switching to endLevel makes Update drive the end panel, and levelComplete keeps dt at zero
    // from now on.
    state = gameState.endLevel;
    endLevel.LevelComplete();
  }
  //-----------------------------------------------------------------
  public void TimeIsUp() {
    // levelFail freezes dt, and the message's OK button is rewired so it returns to the map.
    levelFail = true;
    state = gameState.timeIsUp;
    levelStarted = false;
    G.Shade.Show(null);
    G.YNMess.Show(YNMessage.ynMessType.timeIsUp, true);
    G.YNMess.okBtn.OnMouseUp = TimeIsUpClickOk;
  }  
  //-----------------------------------------------------------------
  public void LoadLevel() {
    nextState = gameState.loadLvl;
    G.Fade.Show(OnFaderShow);
  }
  //-----------------------------------------------------------------
  public static void ResetMousePos() {
    mousePos = Vector2.zero;
  }
  //-----------------------------------------------------------------
  public void OpenSurveyLink() {
    if (survey && bfgBuild) {
      Application.OpenURL(surveyLink);
    }
  }
  public void SwitchInGamePause() {
    if (Instance.Pause == true) {
      Instance.Pause = false;
      Instance._GameMenu.Leave();
    } else {
      Instance.Pause = true;
      Instance._GameMenu.Enter();
    }
  }
  /// <summary>
  /// Counters and time info go into the profile and the profile is saved before achievements are
  /// checked and reloaded; then sounds stop, the scene root is destroyed and the pause is cleared,
  /// resetting Time.timeScale to 1.
  /// </summary>
  void LeaveLevel() {
    if (levelComplete) {
      GameTimer.Instance.SetTimeInfoToProfile();
    }
    // lastLvl -1 means every level in the current progress record has at least one try.
    if (G.curProfile.CurProgress.lastLvl == -1) {
      Achieve.SetInfo(Achieve.Types.completeAllMiss, 1);
    }
    if (levelComplete) {
      int curHour = System.DateTime.Now.Hour;
      Debug.Log(curHour);
      if (curHour >= 0 && curHour < 6) {
        Achieve.SetInfo(Achieve.Types.completeAnyMissMidnight, 1);
      }
    }
    if (Map.curLevel == 0) {
      Achieve.SetInfo(Achieve.Types.complete_1_1, 1);
    }
    G.curProfile.achieve.AddInfo(Achieve.info, levelComplete);
    G.Profile.SaveData();
    AchieveList.Instance.CheckAchievementsAfterLevelComplete();
    AchieveList.Instance.Reload();
    
    Effect.Instance.StopAll();
    Music.Instance.Stop();

    endLevel.Leave();

    Destroy(sceneTransf.gameObject); //Удаляем со сцены объекты текущего уровня
    Pause = false;
  }
  //-----------------------------------------------------------------
  private void OnSplashComplete() {
    state = gameState.loadGame;
    load.LoadLevel(1, OnLoadGameComplete);
  }
  //-----------------------------------------------------------------
  void OnLoadGameComplete() {
    state = gameState.mainMenu;
    mainMenu.Enter(false);
  }
  //-----------------------------------------------------------------
  void OnLoadLevelComplete() {
    G.Fade.Hide(null);
    state = gameState.gameProcess;
    Achieve.ClearInfo();
    levelFail = false;
    levelComplete = false;
    levelStarted = false;
    isUsedCheats = false;
    sceneTransf = GameObject.Find("scene").transform;
    Music.Instance.Play(false);
  }
  //-----------------------------------------------------------------
  void OnEndSceneLoadComplete() {
    G.Fade.Hide(null);
    state = gameState.lastScene;
    sceneTransf = GameObject.Find("scene").transform;
  }
  //-----------------------------------------------------------------
  private void RestartLevel() {
    Debug.Log("Restart Level");
    nextState = gameState.loadLvl;
    G.Fade.Show(OnFaderShow);
  }
  //-----------------------------------------------------------------
  public void GoToMap() {
    nextState = gameState.mainMenu;
    G.Fade.Show(OnFaderShow);
  }
  //-----------------------------------------------------------------
  public void GoToLastScene() {
    nextState = gameState.lastScene;
    G.Fade.Show(OnFaderShow);
  }
  //-----------------------------------------------------------------
  void OnFaderShow() {
    // Runs once the fade covers the screen; the branch is picked by the state being left, the
    // action by nextState, and state becomes nextState at the end in every case. Example:
    // RestartLevel during play leaves the level, reloads scene Map.curLevel + levelOffset, and
    // state stays loadLvl until OnLoadLevelComplete sets gameProcess.
    if (state == gameState.mainMenu) {
      mainMenu.Leave();
      if (nextState == gameState.loadLvl) {
        load.LoadLevel(Map.curLevel + levelOffset, OnLoadLevelComplete);
      } else if (nextState == gameState.lastScene) {
        load.LoadLevel(58, OnEndSceneLoadComplete);
      }
    } else if (state == gameState.loadLvl) {
    } else if (state == gameState.gameProcess) {
      LeaveLevel();
      if (nextState == gameState.loadLvl) {
        load.LoadLevel(Map.curLevel + levelOffset, OnLoadLevelComplete);
      } else if (nextState == gameState.mainMenu) {
        mainMenu.Enter(true);
      }
    } else if (state == gameState.endLevel || state == gameState.timeIsUp) {
      if (state == gameState.endLevel) {
        endLevel.Leave(); 
      }
      LeaveLevel();
      if (nextState == gameState.loadLvl) {
        load.LoadLevel(Map.curLevel + levelOffset, OnLoadLevelComplete);
      } else if (nextState == gameState.mainMenu) {
        int lastLvl = Map.curLevel;
        mainMenu.Enter(true);
        if (state == gameState.endLevel && lastLvl == 55) {
          Debug.Log("enter after last lvl");
          mainMenu.map.EnterAfterLastLevel();
        }
      }
    } else if (state == gameState.lastScene) {
      if (nextState == gameState.mainMenu) {
        Destroy(sceneTransf.gameObject);
        Pause = false;
        mainMenu.Enter(true);
      }
    }
    Debug.Log("state = " + state + "   next state = " + nextState);
    state = nextState;
  }
  //-----------------------------------------------------------------
  void OnFaderHide() {
  }
  void OnGameMenuResumeClick() {
    Pause = false;
    gameMenu.Leave();
    // Keeps the click that pressed resume from reaching anything else this frame.
    isMouseClickUp = false; //Игнорируем текущее считывания клика
  }
  void OnEndLevelOkClick() {
    if (LevelInfo.Instance.level == 56) {
      Debug.Log("last lvl complete");
      GoToMap();
    } else {
      GoToMap();
    }
    Effect.Instance.StopAll();
  }
  void TimeIsUpClickOk() {
    G.YNMess.Visible = false;
    G.Shade.Hide(null);
    GoToMap();
  }
  void UseHotKeys() {
    // Escape acts only during play: it closes an open message first, otherwise the options panel,
    // otherwise toggles pause.
    if (state == gameState.gameProcess && Input.GetKeyDown(KeyCode.Escape)) {
      if (G.YNMess.Visible) {
        G.YNMess.HideWithCallBack();
        return;
      }
      if (G.Opt.Visible) {
        G.Opt.HideWithCallBack();
      } else {
        SwitchInGamePause();
      }
    }
  }
  //-----------------------------------------------------------------
  public static bool TestMouseOn(tk2dSprite spr) {
    // Inclusive box test of mousePos against the sprite's bounds centred on its position plus the
    // bounds' centre. Example: position x 100, centre 0 and width 40 hit for mousePos.x from 80 to
    // 120; while mousePos is zeroed the point tested is the origin.
    Bounds bnd = spr.GetBounds();
    Vector3 pos = spr.transform.position + bnd.center;
    float w2 = bnd.size.x/2.0f;
    float h2 = bnd.size.y/2.0f;
    if (mousePos.x >= pos.x-w2 && mousePos.x <= pos.x+w2 &&
        mousePos.y >= pos.y-h2 && mousePos.y <= pos.y+h2) return true;
    return false;
  }
  //-----------------------------------------------------------------
}
