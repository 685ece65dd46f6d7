// Scene 0, the boot scene: the object with dMain and its companions, the splash, and the parts
// that stay for the whole game (fader, shade, yes/no message, options, effects, music, cursor,
// pause menu, end of level screen, frame counter). Each part can also be made as a prefab, for a
// level opened on its own (CheckNeededObjects).
using System;
using UnityEngine;
using static Build;

static class BootScene
{
  /// <summary>
  /// This value is copied into both dMain.survey and dMain.bfgBuild when MainObject runs, so it has
  /// to be set before Load is called.
  /// </summary>
  public static bool survey;

  /// <summary>
  /// The splash is made first because MainObject stores it on dMain. Every other part made here
  /// sits at the scene root, and only the splash image and the frame counter text start visible.
  /// </summary>
  public static void Load()
  {
    dSplash splash = Add<dSplash>("splash", null, 512, 384);
    splash.rendSplash = Rend("splashImage", splash.transform, 512, 384, true);
    MainObject(splash);
    Effects();
    MusicPlayer();
    Message();
    OptionsWindow();
    PauseMenu();
    EndScreen();
    var fps = Add<ShowFPS>("fps", null, 980, 750);
    fps.txt = Text("fpsText", fps.transform, 980, 750, "", true);
  }

  /// <summary>
  /// One object carries the camera, dMain, profile, screen and AchieveList. Loading, fade, shade
  /// and cursor are made as its children, and the fields set here reach dMain before any of its own
  /// code runs.
  /// </summary>
  public static GameObject MainObject(dSplash splash)
  {
    GameObject go = Obj("main");
    go.AddComponent<tk2dCamera>();
    var main = go.AddComponent<dMain>();
    go.AddComponent<dProfile>();
    go.AddComponent<dScreen>();
    go.AddComponent<AchieveList>().items = AchievementTable.Items();
    main.splash = splash;
    main.curLang = Lang.langs.eng;
    main.survey = survey;
    main.bfgBuild = survey;
    main.load = Add<dLoading>("loading", go.transform);
    var fade = Add<dFade>("fade", go.transform, 512, 384);
    // Fade and shade are screen-sized overlays centred at (512, 384) and start hidden.
    fade.sprite = Sprite("fadeSprite", fade.transform, 512, 384, 683, 384);
    var shade = Add<dShade>("shade", go.transform, 512, 384);
    shade.sprite = Sprite("shadeSprite", shade.transform, 512, 384, 683, 384);
    var cursor = Add<dCursor>("cursor", go.transform);
    cursor.sprite = Sprite("cursorSprite", cursor.transform, 0, 0, 32, 32);
    // The cursor state ids are 0, 1 and 2, in that order.
    cursor.stateSpriteIds = new[] { 0, 1, 2 };
    return go;
  }

  /// <summary>
  /// There is one clip for each name in Effect.sn, built in enum order, so clips[i] belongs to the
  /// i-th entry. Sixteen AudioSources are added to the effect object itself.
  /// </summary>
  public static GameObject Effects()
  {
    var effect = Add<Effect>("effect");
    string[] names = Enum.GetNames(typeof(Effect.sn));
    effect.clips = Many(names.Length, i => new AudioClip(names[i], 1f));
    effect.sources = Many(16, i => effect.gameObject.AddComponent<AudioSource>());
    return effect.gameObject;
  }

  public static GameObject MusicPlayer()
  {
    var music = Add<Music>("music");
    music.source = music.gameObject.AddComponent<AudioSource>();
    // Menu and game music share one AudioSource; each clip here is 120 s long.
    music.menuClip = new AudioClip("menu", 120f);
    music.gameClip = new AudioClip("game", 120f);
    return music.gameObject;
  }

  public static GameObject Message()
  {
    var yn = Add<YNMessage>("ynMess", null, 512, 384);
    yn.bg = Rend("ynBg", yn.transform, 512, 384);
    yn.text = Text("ynText", yn.transform, 512, 420);
    // OK and Cancel sit 72 px either side of the centre line at x 512.
    yn.okBtn = Button("ynOk", yn.transform, 440, 340);
    yn.cancelBtn = Button("ynCancel", yn.transform, 584, 340);
    return yn.gameObject;
  }

  public static GameObject OptionsWindow()
  {
    var opt = Add<Options>("options", null, 512, 384);
    opt.bg = Rend("optionsBg", opt.transform, 512, 384);
    opt.title = Text("optionsTitle", opt.transform, 512, 560);
    // Sliders are placed at x 560, 50 px apart; the three check boxes at x 460 continue the same
    // 50 px step downward.
    opt.music = Slider("musicSlider", opt.transform, 560, 500);
    opt.effects = Slider("effectsSlider", opt.transform, 560, 450);
    opt.mute = CheckBox("muteCheck", opt.transform, 460, 400);
    opt.cursor = CheckBox("cursorCheck", opt.transform, 460, 350);
    opt.fullscreen = CheckBox("fullscreenCheck", opt.transform, 460, 300);
    opt.closeBtn = Button("optionsClose", opt.transform, 512, 220);
    return opt.gameObject;
  }

  public static GameObject PauseMenu()
  {
    var menu = Add<GameMenu>("gameMenu", null, 512, 384);
    menu.bg = Rend("gameMenuBg", menu.transform, 512, 384);
    // The five buttons stack 60 px apart, from y 560 down to 320.
    menu.resumeBtn = Button("resumeBtn", menu.transform, 512, 560);
    menu.restartBtn = Button("restartBtn", menu.transform, 512, 500);
    menu.optionsBtn = Button("pauseOptionsBtn", menu.transform, 512, 440);
    menu.mapBtn = Button("mapBtn", menu.transform, 512, 380);
    menu.exitBtn = Button("pauseExitBtn", menu.transform, 512, 320);
    return menu.gameObject;
  }

  public static GameObject EndScreen()
  {
    var end = Add<EndLevel>("endLevel", null, 512, 384);
    end.bg = Rend("endBg", end.transform, 512, 384);
    end.bgSpr = Sprite("endBgSprite", end.transform, 512, 384, 400, 300);
    end.textMesh = Text("endText", end.transform, 512, 500);
    end.timeTitleTxt = Text("endTimeTitle", end.transform, 460, 440);
    end.timeTxt = Text("endTime", end.transform, 560, 440);
    end.okBtn = Button("endOkBtn", end.transform, 440, 300);
    end.restartBtn = Button("endRestartBtn", end.transform, 584, 300);
    // The fireworks are a looping particle system under the end screen.
    end.fireworks = Particles("fireworks", end.transform);
    return end.gameObject;
  }
}
