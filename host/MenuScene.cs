// Scene 1, the main menu: MainMenu with its buttons, name entry, player list, authors,
// achievements book and the map with its story pages, the menu camera and the door and book
// animations (clips of the lengths MMCamera cuts, at 30 frames a second).
using UnityEngine;
using static Build;

static class MenuScene
{
  /// <summary>
  /// Every window below is parented to the menu's transform t. The title and the button column are
  /// split into a top and a bottom Move piece, given offsets of (0, 300) and (0, -600).
  /// </summary>
  public static void Load()
  {
    var menu = Add<MainMenu>("menu");
    Transform t = menu.transform;
    menu.topPart = Move("menuTop", t, 0, 300);
    menu.bottomPart = Move("menuBottom", t, 0, -600);
    menu.titleRend = Rend("title", menu.topPart.transform, 512, 700);
    menu.btnBgRend = Rend("buttonsBg", menu.bottomPart.transform, 512, 400);
    // The six buttons hang from the bottom piece, so they travel with it, in one column at x 512
    // stepping down 60 units from 520 to 220.
    Transform buttons = menu.bottomPart.transform;
    menu.playBtn = Button("playBtn", buttons, 512, 520);
    menu.playBtn.Text = "Play";
    menu.achievement = Button("achievementsBtn", buttons, 512, 460);
    menu.optionsBtn = Button("optionsBtn", buttons, 512, 400);
    menu.authorsBtn = Button("authorsBtn", buttons, 512, 340);
    menu.changePlayerBtn = Button("changePlayerBtn", buttons, 512, 280);
    menu.exitBtn = Button("exitBtn", buttons, 512, 220);
    menu.exitBtn.Text = "Exit";
    menu.hiPlayerTxt = Text("hiPlayer", menu.topPart.transform, 512, 640);
    menu.mainCamera = Add<Camera>("menuCamera", t);
    // The f makes this float division: 650 / 30f is about 21.67 s, where integer 650 / 30 would
    // give 21; the book clip below is 27 / 30f = 0.9 s.
    menu.camerAnim = Anim("menuCameraRig", t, new AnimationClip("camera", 650 / 30f));
    menu.doorsAnim = Anim("doors", t, Clip("doors", 1.5f));
    menu.bookAnim = Anim("book", t, new AnimationClip("book", 27 / 30f));

    menu.enterName = NameEntry(t);
    menu.changePlayer = PlayerList(t);
    menu.authors = Add<Authors>("authors", t);
    menu.authors.authorsBg = Rend("authorsPage", menu.authors.transform, 512, 384);
    menu.authors.backBtn = Button("authorsBack", menu.authors.transform, 900, 80);
    menu.authors.backBtn.Text = "Back";
    menu.achieve = Book(t);
    menu.map = MapBook(t);
  }

  static EnterName NameEntry(Transform parent)
  {
    // The window sits at (512, 384), the middle of the 1024x768 screen.
    var e = Add<EnterName>("enterName", parent, 512, 384);
    e.bg = Rend("enterNameBg", e.transform, 512, 384);
    e.title = Text("enterNameTitle", e.transform, 512, 460);
    e.inputText = Add<InputText>("nameInput", e.transform, 400, 400);
    e.inputText.txtMesh = Text("nameText", e.inputText.transform, 400, 400);
    // The caret is a separate text holding a bar, laid at the same point as the name text.
    e.inputText.curs = Text("nameCaret", e.inputText.transform, 400, 400, "|");
    e.okBtn = Button("nameOk", e.transform, 440, 320);
    e.cancelBtn = Button("nameCancel", e.transform, 584, 320);
    return e;
  }

  static ChangePlayer PlayerList(Transform parent)
  {
    var c = Add<ChangePlayer>("changePlayer", parent, 512, 384);
    c.bg = Rend("changePlayerBg", c.transform, 512, 384);
    c.title = Text("changePlayerTitle", c.transform, 512, 600);
    c.itemList = Add<dItemList>("players", c.transform);
    // Five rows 50 units apart, at y 540, 490, 440, 390 and 340; the add and delete buttons use
    // the same 540 - 50 * i, so button i sits on player i's row. The selection sprite starts on
    // the first row at the itemSize of 240 by 40.
    c.itemList.items = Many(5, i => Text("player" + (i + 1), c.itemList.transform, 450, 540 - 50 * i));
    c.itemList.itemSize = new Vector2(240, 40);
    c.itemList.selection = Sprite("playerSelection", c.itemList.transform, 450, 540, 240, 40);
    c.addBtns = Many(5, i => Button("addPlayer" + (i + 1), c.transform, 640, 540 - 50 * i, 40, 40));
    c.deleteBtns = Many(5, i => Button("deletePlayer" + (i + 1), c.transform, 700, 540 - 50 * i, 40, 40));
    foreach (dGuiSimpleButton b in c.addBtns) b.Text = "+";
    foreach (dGuiSimpleButton b in c.deleteBtns) b.Text = "x";
    c.okBtn = Button("playersOk", c.transform, 440, 240);
    c.cancelBtn = Button("playersCancel", c.transform, 584, 240);
    c.cancelBtn.Text = "Cancel";
    return c;
  }

  static Achievements Book(Transform parent)
  {
    var a = Add<Achievements>("achievements", parent);
    Transform t = a.transform;
    a.totalPointBg = Rend("pointsBg", t, 512, 720);
    a.pointsTitleTxt = Text("pointsTitle", t, 460, 720);
    a.pointsCountTxt = Text("pointsCount", t, 600, 720);
    a.bottomPart = Move("achieveBottom", t, 0, -200);
    a.prevMove = Move("achievePrevMove", t, -200, 0);
    a.nextMove = Move("achieveNextMove", t, 200, 0);
    a.backBtn = Button("achieveBack", a.bottomPart.transform, 900, 80);
    a.backBtn.Text = "Back";
    a.prevBtn = Button("achievePrev", a.prevMove.transform, 60, 384, 60, 60);
    a.nextBtn = Button("achieveNext", a.nextMove.transform, 964, 384, 60, 60);
    // The template is built with no parent at the origin, so its parts lie at their offsets from
    // (0, 0) before Engine.Prefab takes it; the popup item uses the same builder at (512, 100).
    a.itemPrefab = Engine.Prefab(Item("achieveItem", null, 0, 0));
    // Adding one row step and one column step to this start point gives (620, 570).
    a.startPos = new Vector2(200, 640);
    a.rowOffset = new Vector2(0, -70);
    a.columnOffset = new Vector2(420, 0);
    a.achItm = Item("achievePopup", t, 512, 100);
    a.achAnim = Anim("achievePopupAnim", t, Clip("popup", 3f));
    return a;
  }

  static AchieveItem Item(string name, Transform parent, float x, float y)
  {
    var item = Add<AchieveItem>(name, parent, x, y);
    Transform t = item.transform;
    item.bg = Rend("itemBg", t, x, y);
    item.star = Sprite("itemStar", t, x - 150, y, 30, 30);
    item.title = Text("itemTitle", t, x - 100, y + 15);
    item.description = Text("itemDescription", t, x - 100, y - 15);
    item.number = Text("itemPoints", t, x + 150, y);
    return item;
  }

  static Map MapBook(Transform parent)
  {
    var map = Add<Map>("map", parent);
    Transform t = map.transform;
    map.bottomPart = Move("mapBottom", t, 0, -200);
    map.prevMove = Move("mapPrevMove", t, -200, 0);
    map.nextMove = Move("mapNextMove", t, 200, 0);
    // These buttons hang from the side pieces, offset 200 left and right, near the screen's edges
    // at x 60 and 964.
    map.prevLoc = Button("prevSeason", map.prevMove.transform, 60, 400, 60, 60);
    map.nextLoc = Button("nextSeason", map.nextMove.transform, 964, 400, 60, 60);
    map.play = Button("mapPlay", map.bottomPart.transform, 512, 150);
    map.play.Text = "Play";
    map.cancel = Button("mapBack", t, 900, 80);
    map.cancel.Text = "Back";
    map.expertMode = CheckBox("expertMode", t, 150, 80);
    map.expertModeBg = Rend("expertModeBg", t, 150, 80);
    map.expertTitleTxt = Text("expertTitle", t, 220, 80);
    map.seasonImage = Sprite("seasonImage", t, 512, 600, 400, 200);
    map.levelImage = Sprite("levelImage", t, 800, 300, 200, 150);
    map.seasonTxt = UnityText("seasonName", t, 512, 720);
    map.levelTxt = UnityText("levelNumber", t, 800, 400);
    map.levelNameTxt = UnityText("levelName", t, 800, 380);
    map.allStarsBg = Sprite("allStarsBg", t, 150, 720, 200, 40);
    map.allStarsTxt = Text("allStarsTitle", t, 120, 720);
    map.allStarsCountTxt = Text("allStarsCount", t, 220, 720);
    map.bestTimeTxt = Text("bestTime", t, 800, 200);
    map.selectedLvl = Sprite("selectedLevel", t, 0, 0, 50, 50);
    map.itemPrefab = Engine.Prefab(LevelItem());
    // With five items a row, four steps of 100 from x 150 reach x 550.
    map.startPos = new Vector2(150, 500);
    map.offset = new Vector2(100, 0);
    map.rowOffset = new Vector2(0, -120);
    map.itmsInRow = 5;
    map.history = Story(t);
    return map;
  }

  static MapItem LevelItem()
  {
    GameObject go = Obj("mapItem");
    go.AddComponent<tk2dSprite>().scale = new Vector3(40, 40, 1);
    var item = go.AddComponent<MapItem>();
    // The middle star is 3 units higher than the outer ones, so the three form a slight arc over
    // the 40 by 40 item; the highlight, at 48, is a little larger.
    item.star1 = Sprite("star1", go.transform, -15, 25, 10, 10);
    item.star2 = Sprite("star2", go.transform, 0, 28, 10, 10);
    item.star3 = Sprite("star3", go.transform, 15, 25, 10, 10);
    item.bgHl = Sprite("highlight", go.transform, 0, 0, 48, 48);
    return item;
  }

  // Eight stories: one before the first level of each of the seven seasons, and the ending. Each
  // page is an image with two texts: 800 + 10 * story + 2 * page (+ 1).
  static History Story(Transform parent)
  {
    var h = Add<History>("history", parent);
    h.historyImg = Sprite("historyImage", h.transform, 512, 450, 600, 400);
    h.historyTxt = Text("historyText", h.transform, 512, 200);
    h.skip = Button("historySkip", h.transform, 900, 80);
    // k runs 0 to 7 and p 0 to 1, so each story takes four ids of its block of ten; story 3 (k =
    // 2), page 2 (p = 1) gets 822 and 823.
    h.history = Many(8, k => new HistoryItem {
      name = "story" + (k + 1),
      items = Many(2, p => new HistoryImageItem { si = p, id = new[] { 800 + 10 * k + 2 * p, 801 + 10 * k + 2 * p } }) });
    return h;
  }
}
