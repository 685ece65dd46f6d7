// Scenes 2 to 57: one small level layout used for every level, with LevelInfo.level and season
// set from the scene index. The core parts live here (level info, messages, tasks, resources,
// timer, bonus, workers on the path graph, drops, the town hall, the panel); each kind of site is
// laid out in a file of its own (Level*.cs) on nodes of the same path graph. Node 0 is home.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

static partial class LevelScene
{
  /// <summary>
  /// The path graph of the DWorkManager, created in Workers; Node adds to it, so Workers must run
  /// before any Node call, which Load's order ensures.
  /// </summary>
  static dPath path;
  /// <summary>
  /// Set by TownHall and read by FirstLevel as the hire-worker hint's house, so TownHall has to run
  /// first, as it does in Load.
  /// </summary>
  static MainHouse townHall;
  static int level;
  /// <summary>
  /// Set on each Load; EventSites and AmbientSites choose their parts by it.
  /// </summary>
  static LevelInfo.seasonType season;

  /// <summary>
  /// Maps scenes 2 to 57 onto levels 1 to 56: scene 2 loads level 1 and scene 57 loads level 56.
  /// </summary>
  public static void Register()
  {
    for (int scene = 2; scene <= 57; scene++)
    {
      // A fresh local for each pass, so each lambda keeps its own level. The loop variable scene
      // is one variable shared by all passes, and a lambda capturing it would see its value after
      // the loop ends (58).
      int lvl = scene - 1;
      Engine.RegisterScene(scene, () => Load(lvl));
    }
  }

  static void Load(int lvl)
  {
    level = lvl;
    // The lookup takes a zero-based index, so level 1 asks for entry 0.
    season = LevelList.GetSeasonByLevel(lvl - 1);
    Transform t = Obj("scene").transform;
    // The shared objects from BootScene, each turned into a prefab and handed to
    // CheckNeededObjects.
    var check = Add<CheckNeededObjects>("checkNeeded", t);
    check.main = Engine.Prefab(BootScene.MainObject(null));
    check.effect = Engine.Prefab(BootScene.Effects());
    check.endLevel = Engine.Prefab(BootScene.EndScreen());
    check.gameMenu = Engine.Prefab(BootScene.PauseMenu());
    check.music = Engine.Prefab(BootScene.MusicPlayer());
    check.ynMess = Engine.Prefab(BootScene.Message());
    check.options = Engine.Prefab(BootScene.OptionsWindow());

    var info = Add<LevelInfo>("levelInfo", t);
    info.level = lvl;
    info.season = season;
    Add<Message>("message", t);
    Tasks(t);
    // Both parts start shown; FirstLevel hides them again for level 1, since it runs last.
    var top = Move("topPart", t, 0, 200);
    top.shown = true;
    var bottom = Move("bottomPart", t, 0, -200);
    bottom.shown = true;
    Resources(t, top.transform);
    Timer(top.transform);
    // Workers must come before TownHall and Sites: it creates the path graph and lays node 0,
    // home, at (512, 230), which the site nodes join onto.
    Workers(t);
    Drops(t);
    TownHall(t);
    // Sites must come before EventSites, which collects the FreePlace components already under t.
    // Panel comes after EventSites because it takes the events part.
    Sites(t);
    var events = Move("eventsPart", t, 0, 100);
    // The events bar stays hidden on level 1 and is shown on every other level.
    events.shown = lvl != 1;
    EventSites(t, events);
    AmbientSites(t);
    Panel(t, top, bottom, events);
    // Last, so it overrides the shown flags set above and finds townHall already made.
    if (lvl == 1) FirstLevel(t, top, bottom);
  }

  // Every site added by the Level*.cs files; each adds its own nodes and objects.
  static void Sites(Transform t)
  {
    // The order matters: a Node laid without joinTo joins the nearest node laid so far, so an
    // earlier call changes which nodes later sites attach to.
    GatherSites(t);
    BuildingSites(t);
    BridgeSites(t);
    MachineSites(t);
    MineSites(t);
    WorkSites(t);
  }

  // A node of the path graph, joined to the nearest node already laid (or to the one named).
  public static int Node(float x, float y, int joinTo = -1)
  {
    // The nearest node is looked up before the new point is added, so the node can never be joined
    // to itself.
    int near = joinTo >= 0 ? joinTo : path.GetNearest(new Vector3(x, y, 0));
    int node = path.AddPoint(new Vector2(x, y));
    // An arc is added only when near is non-negative, so a negative result leaves the new node
    // unjoined.
    if (near >= 0) path.AddArc(near, node);
    return node;
  }

  // A clickable site: a sprite w x h at (x, y) with its DPlace on the given node.
  public static GameObject Site(string name, Transform parent, float x, float y, float w, float h, int node, int maxWorkers = 0)
  {
    GameObject go = Obj(name, parent, x, y);
    go.AddComponent<tk2dSprite>().scale = new Vector3(w, h, 1);
    // The place starts on one node with no extra points and one worker needed. MineSites replaces
    // the extra points for the first hydrant. maxWorkers keeps its default of 0 unless a caller
    // passes a count.
    var place = go.AddComponent<DPlace>();
    place.Point = new dPointInfo { idPoint = node };
    place.ExtraPoints = new dPointInfo[0];
    place.NeedWorkers = 1;
    place.maxWorkers = maxWorkers;
    return go;
  }

  public static SelectedObj Selection(Transform parent, float x, float y)
  {
    var s = Add<SelectedObj>("selected", parent, x, y);
    s.gameObject.AddComponent<tk2dSprite>().scale = new Vector3(10, 10, 1);
    // The marker starts hidden.
    s.renderer.enabled = false;
    return s;
  }

  public static arcProgress Arc(Transform parent, float x, float y)
  {
    // The background, the clipped arc and the icon all share the same point.
    var a = Add<arcProgress>("arcProgress", parent, x, y);
    a.bg = Sprite("arcBg", a.transform, x, y, 40, 40);
    a.arc = Add<tk2dClippedSprite>("arc", a.transform, x, y);
    a.icon = Sprite("arcIcon", a.transform, x, y, 20, 20);
    return a;
  }

  public static ActionIcon Icon(Transform parent, float x, float y)
  {
    var icon = Add<ActionIcon>("actionIcon", parent, x, y);
    icon.gameObject.AddComponent<tk2dSprite>();
    // A pulse that rises from 1 to 1.3 at a quarter and falls back to 1 at a half.
    icon.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.25f, 1.3f), new Keyframe(0.5f, 1));
    return icon;
  }

  public static PopupProduct Popup(Transform parent, float x, float y)
  {
    var p = Add<PopupProduct>("popup", parent, x, y);
    p.sprite = Sprite("popupIcon", p.transform, x, y, 20, 20);
    p.showText = Text("popupText", p.transform, x + 20, y);
    // A slower, smaller pulse than the icon's: up to 1.2 at 0.5 and back to 1 at 1.
    p.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
    return p;
  }

  public static tk2dSpriteAnimator Animator(GameObject go, params tk2dSpriteAnimationClip[] clips)
  {
    var a = go.AddComponent<tk2dSpriteAnimator>();
    a.clips = clips;
    return a;
  }

  // A sprite animation clip of n frames at 10 a second; events on the frames named.
  public static tk2dSpriteAnimationClip SpriteClip(string name, int frames, bool loop = false, params int[] events)
  {
    // Frame i gets sprite id i, and its event fires when i is among the event frames. For example,
    // SpriteClip("x", 3, false, 1) gives ids 0, 1, 2 with an event only on frame 1. MineClip
    // rewrites the ids afterwards.
    return new tk2dSpriteAnimationClip {
      name = name, fps = 10, wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once,
      frames = Many(frames, i => new tk2dSpriteAnimationFrame { spriteId = i, triggerEvent = Array.IndexOf(events, i) >= 0 }) };
  }

  /// <summary>
  /// One collection shared by every progress bar; Progress creates it on its first call and reuses
  /// it after that.
  /// </summary>
  static tk2dSpriteCollectionData atlas;

  // A progress bar: a sprite of an atlas collection, which dProgress measures.
  public static dProgress Progress(string name, Transform parent, float x, float y, float w, float h, bool vertical = false)
  {
    if (atlas == null)
    {
      atlas = Engine.Prefab(Obj("atlas").AddComponent<tk2dSpriteCollectionData>());
      atlas.textures = new Texture[] { new Texture2D(1024, 1024) };
    }
    GameObject go = Obj(name, parent, x, y);
    var s = go.AddComponent<tk2dSprite>();
    s.scale = new Vector3(w, h, 1);
    s.Collection = atlas;
    var p = go.AddComponent<dProgress>();
    p.vertical = vertical;
    return p;
  }

  static void Tasks(Transform t)
  {
    var man = Add<TaskMan>("taskMan", t);
    Obj("Up", man.transform);
    // Built without a parent and turned into a prefab, so the task template is not part of the
    // scene tree.
    GameObject go = Obj("task");
    go.AddComponent<tk2dTextMesh>().scale = new Vector3(12, 12, 1);
    var task = go.AddComponent<task>();
    task.checkSpr = Sprite("check", go.transform, -20, 0, 12, 12);
    task.ps = Particles("taskDone", go.transform, false);
    task.anim = Anim("taskAnim", go.transform, Clip("taskDone", 0.5f));
    man.taskPrefab = Engine.Prefab(task);
  }

  static void Resources(Transform t, Transform top)
  {
    var res = Add<GameRes>("gameRes", t);
    // The level's starting stock: 100 gold and 50 food.
    res.Gold = 100;
    res.Food = 50;
    string[] names = { "gold", "food", "wood", "stone", "workers", "bonus", "none", "spec1", "spec2" };
    // The nine icons sit 80 px apart at y 740, each count 20 px to the right of its icon. For
    // example, workers (i = 4) have the icon at x 360 and the text at x 380.
    res.resTransf = Many(names.Length, i => Sprite(names[i] + "Icon", top, 40 + 80 * i, 740, 24, 24, true).transform);
    tk2dTextMesh[] counts = Many(names.Length, i => Text(names[i], top, 60 + 80 * i, 740, "", true));
    // The counts array follows the order of names, so index 4 is workers and indexes 7 and 8 are
    // spec1 and spec2.
    res.textMeshGold = counts[0];
    res.textMeshFood = counts[1];
    res.textMeshWood = counts[2];
    res.textMeshStone = counts[3];
    res.textMeshWorker = counts[4];
    res.textMeshSpecRes1 = counts[7];
    res.textMeshSpecRes2 = counts[8];

    var bonus = Add<Bonus>("bonus", t);
    bonus.rentaTime = 5;
    bonus.durationRentaRate = 20;
    bonus.sprSpeed = Sprite("bonusIcon", top, 760, 740, 24, 24);
    bonus.progrSpeed = Progress("bonusProgress", top, 800, 740, 60, 8);
  }

  static void Timer(Transform top)
  {
    // A vertical bar 16 px wide and 200 px tall at (20, 500). Its two stars sit at y 600 and y 550
    // along it.
    dProgress bar = Progress("timer", top, 20, 500, 16, 200, true);
    var timer = bar.gameObject.AddComponent<GameTimer>();
    timer.timerText = Text("timerText", top, 20, 380, "", true);
    timer.star1 = Sprite("timerStar1", bar.transform, 20, 600, 16, 16, true);
    timer.star2 = Sprite("timerStar2", bar.transform, 20, 550, 16, 16, true);
    timer.hHeight = 100;
  }

  /// <summary>
  /// The gnome clips whose names appear here loop; every other clip plays once.
  /// </summary>
  static readonly string[] loops = { "run", "walk", "walk_box", "wheelbarrow_walk", "bucket_run", "bucket_run_empty",
    "bucket_valve", "firepost", "big_axe_tile", "build_tile_down", "build_tile_up", "chop_wood_tile", "dismantling_tile",
    "pick_tile", "talk_tile", "dance_3_tile", "applause_tile" };

  // The workers: DWorkManager with its path graph and worker prefab, and the 3D dwarfs that
  // Manager3D makes for them (ten at most).
  static void Workers(Transform t)
  {
    var m3d = Add<Manager3D>("manager3D", t);
    // One render texture and one material for each worker slot, up to GameConst.MaxWorkers.
    m3d.rendTex = Many(GameConst.MaxWorkers, i => new RenderTexture(128, 128, 16));
    m3d.mat = Many(GameConst.MaxWorkers, i => new Material());
    m3d.gnomeMat = Many(3, i => new Material());
    m3d.minerMat = Many(3, i => new Material());
    m3d.winterMat = Many(3, i => new Material());
    m3d.cameraPrefab = Engine.Prefab(Obj("gnomeCamera").AddComponent<Camera>());
    m3d.startPoint = new Vector3(-2000, 0, 0);
    m3d.step = new Vector3(0, 100, 0);

    var gnome = Obj("gnome3D").AddComponent<Gnome3D>();
    var names = new List<string>();
    // GetFields returns WA's public fields, and GetValue(null) reads each one as a static, so
    // every public static string of WA becomes a clip name.
    foreach (var f in typeof(WA).GetFields())
      if (f.FieldType == typeof(string)) names.Add((string)f.GetValue(null));
    // Each clip has length 1 except harvest, which has length 2, and it loops if its name is
    // listed in loops.
    gnome.clips = names.ConvertAll(n => Clip(n, n == "harvest" ? 2f : 1f,
      Array.IndexOf(loops, n) >= 0 ? WrapMode.Loop : WrapMode.Once)).ToArray();
    gnome.gnomePrefab = Model("gnomeModel");
    gnome.minerPrefab = Model("minerModel");
    gnome.winterPrefab = Model("winterModel");
    gnome.shadowPrefab = Engine.Prefab(Rend("shadow", null).gameObject);
    gnome.axe = Tool("axe");
    gnome.bigAxe = Tool("bigAxe");
    gnome.hammer = Tool("hammer");
    gnome.bighammer = Tool("bigHammer");
    gnome.pick = Tool("pick");
    gnome.shovel = Tool("shovel");
    gnome.bucket = Tool("bucket");
    gnome.box = Tool("box");
    gnome.wheelBarrow = Tool("wheelBarrow", true);
    gnome.psAxePrefab = Engine.Prefab(Particles("axeChips", null, false));
    gnome.psBigAxePrefab = Engine.Prefab(Particles("bigAxeChips", null, false));
    m3d.gnomPrefab = Engine.Prefab(gnome);

    var work = Add<DWorkManager>("work", t);
    path = work.gameObject.AddComponent<dPath>();
    // The graph's lists must exist before the first Node call, which lays node 0 at home.
    path.Nodes = new List<Vector2>();
    path.Arcs = new List<dArc>();
    path.NodeInfo = new List<dNodeInfo>();
    Node(512, 230);
    var worker = Obj("worker").AddComponent<DMove>();
    worker.gameObject.AddComponent<MeshRenderer>();
    worker.gameObject.AddComponent<MeshFilter>();
    worker.runSpeed = 150;
    worker.walkSpeed = 90;
    worker.walkBoxSpeed = 70;
    worker.wheelBarrowSpeed = 70;
    work.WorkerPrefab = Engine.Prefab(worker);
    // The level starts with one worker; more are hired at the town hall.
    work.StartNumberOfWorkers = 1;
    work.Workers = new List<DMove>();
  }

  // A dwarf's model: an animation and the bones that Gnome3D looks up.
  static GameObject Model(string name)
  {
    GameObject go = Obj(name);
    go.AddComponent<Animation>();
    Transform bone = go.transform;
    // Each bone becomes a child of the one before it, so the chain runs from the pelvis down to
    // Right_hand, the deepest object.
    foreach (string b in "SheKPelvis001/SheKSpine004/SheKSpine005/SheKSpine006/SheKRibcage001/SheKRArmCollarbone001/SheKRArm003/SheKRArm004/SheKRArmPalm001/SheKRArmDigit21/Right_hand".Split('/'))
      bone = Obj(b, bone).transform;
    Add<SkinnedMeshRenderer>("body", go.transform);
    return Engine.Prefab(go);
  }

  static GnomeTool Tool(string name, bool twoParts = false)
  {
    GameObject go = Obj(name);
    Transform mesh = Rend(name + "Mesh", go.transform).transform;
    // Only the wheelbarrow passes true; its Load renderer is made a child of its mesh.
    if (twoParts) Rend(name + "Load", mesh);
    return new GnomeTool { prefab = Engine.Prefab(go) };
  }

  static void Drops(Transform t)
  {
    var drops = Add<DropResManager>("drops", t);
    drops.maxSize = 20;
    var drop = Obj("drop").AddComponent<DropProduct>();
    drop.sprite = Sprite("dropSprite", drop.transform, 0, 0);
    drop.showText = Text("dropText", drop.transform, 0, 40);
    drop.psDestroy = Particles("dropGone", drop.transform, false);
    drop.psBeforeHide = Particles("dropFading", drop.transform, false);
    drop.TimeToDestroy = 15;
    // Horizontal speeds range from -40 to 40 and vertical speeds from 60 to 90.
    drop.MinSpeed = new Vector2(-40, 60);
    drop.MaxSpeed = new Vector2(40, 90);
    drop.LowerY = new Vector2(20, 30);
    drop.xFriction = 20;
    drop.yFriction = 300;
    drop.downScale = 0.8f;
    drop.speedScale = 2;
    drop.showAlphaSpeed = 4;
    drop.minAlpha = 0.2f;
    drop.maxAlpha = 1;
    drop.alphaSpeed = 2;
    drop.addAlphaSpeed = 0.5f;
    drop.BlinkCount = 6;
    drop.speedFly = 2;
    drops.DropProductPrefab = Engine.Prefab(drop);
  }

  static void TownHall(Transform t)
  {
    // 50 px above home (512, 230); its selection marker at y 330 sits near the point the first
    // hint arrow uses, (512, 340).
    GameObject go = Obj("townHall", t, 512, 280);
    go.AddComponent<tk2dSprite>().scale = new Vector3(100, 80, 1);
    var hall = townHall = go.AddComponent<MainHouse>();
    // Hiring a worker costs 50 gold and takes 3 s.
    hall.WorkerCost = new[] { new dRes(dRes.ResType.Gold, 50) };
    hall.hireTime = 3;
    hall.selected = Selection(go.transform, 512, 330);
    hall.progress = Arc(go.transform, 512, 340);
    hall.snowRend = Rend("snow", go.transform, 512, 300);
    hall.prod = Popup(go.transform, 540, 330);
  }

  // The panel: MiddleGI with its five buttons, texts, scroll, progress, workers and stars, and
  // the task list background; the top and bottom parts slide in and out.
  static void Panel(Transform t, CurveMove top, CurveMove bottom, CurveMove events)
  {
    var gi = Add<MiddleGI>("gi", t);
    Transform b = bottom.transform;
    gi.topPart = top;
    gi.bottomPart = bottom;
    gi.eventsPart = events;
    // All five buttons are made at the bottom part's origin.
    gi.Buttons = Many(5, i => PanelButton("btn" + i, b));
    // Five worker markers and their slots run 20 px apart from x 300.
    gi.addWorker = Many(5, i => Sprite("worker" + i, b, 300 + 20 * i, 40, 16, 16));
    gi.addWorkerBg = Many(5, i => Sprite("workerSlot" + i, b, 300 + 20 * i, 40, 18, 18));
    // The three exchange texts sit at x 500, 620 and 740.
    gi.TxtMesh = Many(3, i => Text("exchange" + i, b, 500 + 120 * i, 40));
    gi.changeCount = Text("changeCount", b, 735, 40);
    gi.scroll = Add<Scroll>("scroll", b, 700, 180);
    gi.scroll.bg = Sprite("scrollBg", gi.scroll.transform, 700, 180, 120, 60);
    gi.scroll.icons = Many(3, i => Sprite("costIcon" + i, gi.scroll.transform, 660, 200 - 20 * i, 16, 16));
    gi.scroll.counts = Many(3, i => Text("cost" + i, gi.scroll.transform, 690, 200 - 20 * i));
    gi.scroll.offset = new Vector3(0, 100, 0);
    gi.progress = Progress("panelProgress", b, 700, 84, 200, 20);
    gi.progrGearBg = Sprite("gear", b, 580, 84, 40, 40);
    gi.imageInfo = Sprite("objectImage", b, 80, 70, 100, 100, true);
    gi.updefBg = Sprite("houseInfoBg", b, 250, 100, 80, 30);
    gi.houseStarSpr = Sprite("houseStar", b, 230, 100, 16, 16);
    gi.houseShieldSpr = Sprite("houseShield", b, 270, 100, 16, 16);
    gi.icon = Sprite("processIcon", b, 620, 84, 30, 30);
    gi.hintTxt = Text("hint", b, 600, 20, "", true);
    gi.buildNameTxt = Text("objectName", b, 250, 120, "", true);
    gi.buildDescTxt = Text("objectInfo", b, 250, 80, "", true);
    gi.noWayTxt = Text("noWay", b, 600, 84);
    gi.noResInMineTxt = Text("mineEmpty", b, 600, 60);
    gi.mineBalanceTxt = Text("mineBalance", b, 600, 110);
    gi.noTotemForPlaceTxt = Text("noTotem", b, 600, 84);
    gi.timerRentaTxt = Text("rentTimer", b, 450, 84, "", true);
    Transform topTransf = top.transform;
    gi.taskTitleTxt = Text("tasksTitle", topTransf, 800, 750, "", true);
    gi.levelNameTxt = Text("levelTitle", topTransf, 400, 760, "", true);
    gi.eventTimerTxt = Text("eventTimer", events.transform, 512, 700);
    gi.taskBg = Obj("taskBg", topTransf, 800, 700).transform;
    gi.menuBtn = Button("menuBtn", topTransf, 980, 700, 60, 30);
    // The stars are stacked 40 px apart from y 650, at 650, 610 and 570. destr, complete and rot
    // name the clips given to animMove and animRot, so they must match those clip names.
    gi.stars = Many(3, i => new EndLevelStar {
      transfContainer = Obj("star" + (i + 1), topTransf, 60, 650 - 40 * i).transform,
      animMove = Anim("starMove" + (i + 1), topTransf, Clip("fall", 1), Clip("complete", 1)),
      animRot = Anim("starTurn" + (i + 1), topTransf, Clip("spr_4", 1), Clip("turn", 1)),
      ps = Particles("starDust" + (i + 1), topTransf, false),
      ps_star = Particles("starShine" + (i + 1), topTransf, false),
      destr = "fall", complete = "complete", rot = "turn" });
  }

  static Button PanelButton(string name, Transform parent)
  {
    GameObject go = Obj(name, parent, 0, 0);
    go.AddComponent<tk2dSprite>().scale = new Vector3(100, 100, 1);
    var b = go.AddComponent<Button>();
    b.icon = Sprite(name + "Icon", go.transform, 0, 0, 80, 80);
    Sprite("UpSpr", go.transform, 0, 0, 80, 80);
    return b;
  }
}
