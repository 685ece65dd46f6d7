// The level's sites: deliveries, the festival, the big builds, barrel and rum, the water tower and its grapes.
// They stand north of the town hall, three to a row (x 475, 525, 575): the festival, barrel and rum
// at y 450 (their drops fall below them), the trolley, stone pit and refrigerator at y 530, the
// titanic, airship and temple at y 590, and the water tower between its two grapes at the top. A
// spine of nodes at x 500 leads up from home; each site has its node below its sprite and the
// points its workers stand on around it.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void WorkSites(Transform t)
  {
    int s1 = Node(500, 400, 0), s2 = Node(500, 495, s1), s3 = Node(500, 560, s2), s4 = Node(500, 620, s3);

    FestivalSite(t, 475, 450, Node(475, 415, s1));
    WorkWhileSite("barrel", t, 525, 450, Node(525, 415, s1), WorkWhileRes.wwrType.barrel);
    WorkWhileSite("rum", t, 575, 450, Node(575, 415, s1), WorkWhileRes.wwrType.rum);

    int trolleyNode = Node(525, 495, s2);
    DeliverySite("trolley", t, 525, 530, trolleyNode, Delivery.deliveyType.trolley,
      Node(510, 505, trolleyNode), Node(540, 505, trolleyNode), Node(550, 475, trolleyNode));
    int pitNode = Node(575, 495, trolleyNode);
    DeliverySite("stonePit", t, 575, 530, pitNode, Delivery.deliveyType.stonePit,
      Node(595, 480, pitNode), Node(560, 510, pitNode), Node(590, 510, pitNode));

    BigSite("refrigerator", t, 475, 530, Node(475, 495, s2), Titanic.titanicType.refrigerator, 2, R(dRes.ResType.Food, 10), new dRes[0]);
    BigSite("titanic", t, 475, 590, Node(475, 560, s3), Titanic.titanicType.titanic, 5, R(dRes.ResType.Stone, 10), R(dRes.ResType.Gold, 20));
    BigSite("airship", t, 525, 590, Node(525, 560, s3), Titanic.titanicType.airship, 11, R(dRes.ResType.Wood, 22), R(dRes.ResType.Gold, 44));
    BigSite("temple", t, 575, 590, Node(575, 560, s3), Titanic.titanicType.temple, 2, R(dRes.ResType.Stone, 10), new dRes[0]);

    int towerNode = Node(525, 625, s4);
    TowerSite(t, 525, 660, towerNode, GrapeSite("grape1", t, 470, 645, Node(470, 620, s4)), GrapeSite("grape2", t, 580, 645, Node(580, 620, towerNode)));
  }

  static dRes[] R(dRes.ResType type, int count)
  {
    return new[] { new dRes(type, count) };
  }

  // A site's points: nodes joined to its own node, where its workers stand.
  static dPointInfo[] Points(params int[] nodes)
  {
    return Many(nodes.Length, i => new dPointInfo { idPoint = nodes[i] });
  }

  // The festival: built by one worker for 20 gold in 2 s, then two dancers; a treasure drops every
  // 2 s with both dancing (4 s with one), three in all.
  static void FestivalSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("festival", t, x, y, 36, 36, node, 2);
    Transform p = go.transform;
    DPlace place = go.GetComponent<DPlace>();
    place.findMode = TE.eFindMode.specific;
    place.ExtraPoints = Points(Node(458, 425, node), Node(492, 425, node));
    var fest = go.AddComponent<Festival>();
    fest.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20) };
    fest.repairTime = 2;
    fest.states = 3;
    fest.timeForMaxWorkersIn = 2;
    fest.spriteOver = Sprite("festivalBuilt", p, x, y, 36, 36);
    fest.selected = Selection(p, x, y - 22);
    fest.progress = Arc(p, x, y + 30);
    fest.psBuild = Particles("buildDust", p);
    fest.psLight = Particles("festivalLights", p);
    fest.psNote = Particles("festivalNotes", p);
    Animator(go, OneSprite(SpriteClip("festival_dance", 4, true), 1));
    Icon(p, x, y + 38);
  }

  // Barrel: 5 wood a barrel (a treasure); rum: 5 food and 5 wood a bottle (a relic). Three items,
  // 2 s each with one worker, 1 s with two.
  static void WorkWhileSite(string name, Transform t, float x, float y, int node, WorkWhileRes.wwrType type)
  {
    GameObject go = Site(name, t, x, y, 36, 36, node, 2);
    Transform p = go.transform;
    go.GetComponent<DPlace>().ExtraPoints = Points(Node(x - 15, 395, node), Node(x + 15, 395, node));
    var work = go.AddComponent<WorkWhileRes>();
    bool rum = type == WorkWhileRes.wwrType.rum;
    work.type = type;
    work.resPerItem = rum ? new[] { new dRes(dRes.ResType.Food, 5), new dRes(dRes.ResType.Wood, 5) }
      : new[] { new dRes(dRes.ResType.Wood, 5) };
    work.getRes = new[] { new dRes(rum ? dRes.ResType.SpecRes2 : dRes.ResType.SpecRes1, 1) };
    work.needItems = 3;
    work.workTimers = new float[] { 0, 2, 1 };
    work.selected = Selection(p, x, y - 22);
    work.progress = Arc(p, x, y + 30);
    work.needProd = Need(p, x, y + 30);
    tk2dSpriteAnimator[] parts = Many(rum ? 4 : 2, i => Animator(
      Sprite(name + "Part" + (i + 1), p, x - 12 + 8 * i, y + 10, 8, 8, true).gameObject, SpriteClip(name + "_work" + (i + 1), 5)));
    work.anim1 = parts[0];
    work.anim2 = parts[1];
    if (rum)
    {
      work.anim3 = parts[2];
      work.anim4 = parts[3];
    }
    Icon(p, x, y + 38);
  }

  // The icon of the resource that a site is short of, over a background.
  static NeedProduct Need(Transform parent, float x, float y)
  {
    var need = Add<NeedProduct>("needProduct", parent, x, y);
    need.bg = Rend("needBg", need.transform, x, y);
    need.icon = Sprite("needIcon", need.transform, x, y, 20, 20);
    need.scaleCurve = new AnimationCurve(new Keyframe(0, 20), new Keyframe(0.25f, 26), new Keyframe(0.5f, 20));
    return need;
  }

  // A trolley (boxes picked up at its two points and carried to the third) or a stone pit (stone
  // wheeled from the first point to its two dump points); four loads, two workers.
  static void DeliverySite(string name, Transform t, float x, float y, int node, Delivery.deliveyType type, params int[] points)
  {
    GameObject go = Site(name, t, x, y, 36, 36, node, 2);
    Transform p = go.transform;
    go.GetComponent<DPlace>().ExtraPoints = Points(points);
    var del = go.AddComponent<Delivery>();
    del.delType = type;
    del.needItems = 4;
    del.getTime = 0.5f;
    del.putTime = 0.5f;
    del.workerDelay = 0.5f;
    del.selected = Selection(p, x, y - 22);
    del.progress = Arc(p, x, y + 30);
    if (type == Delivery.deliveyType.trolley)
    {
      del.sprIdState = new[] { 60, 61, 62, 63, 64 };
      del.spriteToChange = go.GetComponent<tk2dSprite>();
      del.spriteToChange.spriteId = 60;
    }
    else
    {
      del.sprIdState = new[] { 70, 71, 72, 73, 74 };
      del.spriteToChange = Sprite("pitFill", p, x, y, 36, 36);
      del.oneMoreSpr = Sprite("pitFillBelow", p, x, y, 36, 36);
      del.sprOver = Sprite("pitFillNext", p, x, y, 36, 36);
    }
    Icon(p, x, y + 38);
  }

  // A big build: its resources (and the second ones) spent in steps, 0.5 s a step with two workers;
  // the sprite swaps over a fading copy, so that the last step shows the finished one.
  static void BigSite(string name, Transform t, float x, float y, int node, Titanic.titanicType type, int steps, dRes[] res1, dRes[] res2)
  {
    GameObject go = Site(name, t, x, y, 36, 36, node, 2);
    Transform p = go.transform;
    go.GetComponent<DPlace>().ExtraPoints = Points(Node(x - 15, y - 38, node), Node(x + 15, y - 38, node));
    var big = go.AddComponent<Titanic>();
    big.titType = type;
    big.res1 = res1;
    big.res2 = res2;
    big.statesPerRes = steps;
    big.timePerStateForMaxWorkersIn = 0.5f;
    big.selected = Selection(p, x, y - 22);
    big.progress = Arc(p, x, y + 30);
    big.popupProd = Popup(p, x - 10, y + 20);
    big.sprOver = Sprite(name + "Next", p, x, y, 36, 36);
    big.needProd = Need(p, x, y + 30);
    big.ps1 = Particles(name + "Work", p);
    big.psWeld = Many(type == Titanic.titanicType.titanic ? 3 : 0, i => Particles("weld" + (i + 1), p, false));
    Icon(p, x, y + 38);
  }

  // A vine: watered three times it is revived; its button asks for water.
  static Grape GrapeSite(string name, Transform t, float x, float y, int node)
  {
    GameObject go = Site(name, t, x, y, 30, 30, node);
    var grape = go.AddComponent<Grape>();
    GameObject b = Obj("grapeBtn", go.transform, x, y + 32);
    b.AddComponent<tk2dSprite>().scale = new Vector3(20, 20, 1);
    grape.btn = b.AddComponent<Button>();
    grape.btn.icon = Sprite("grapeBtnIcon", b.transform, x, y + 32, 20, 20);
    return grape;
  }

  // The water tower: repaired by one worker for 20 gold in 2 s; then up to two workers wait at
  // their points, fetch water at the tap (point 0) and water the grapes that ask for it.
  static void TowerSite(Transform t, float x, float y, int node, params Grape[] grapes)
  {
    GameObject go = Site("waterTower", t, x, y, 36, 50, node, 2);
    Transform p = go.transform;
    DPlace place = go.GetComponent<DPlace>();
    place.findMode = TE.eFindMode.specific;
    place.ExtraPoints = Points(Node(545, 640, node), Node(510, 640, node), Node(500, 645, node), Node(550, 655, node));
    var tower = go.AddComponent<WaterTower>();
    tower.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20) };
    tower.repairPoints = new[] { 1 };
    tower.waterPoints = new[] { 2, 3 };
    tower.repairTime = 2;
    tower.minTime = 0.5f;
    tower.maxTime = 1;
    tower.Grapes = grapes;
    tower.selected = Selection(p, x, y - 28);
    tower.progress = Arc(p, x, y + 10);
    tower.spriteOver = Sprite("towerRepaired", p, x, y, 36, 50);
    tower.animWater = Animator(Sprite("water", p, x - 8, y + 10, 8, 8).gameObject, SpriteClip("water", 4, true));
    tower.animWater2 = Animator(Sprite("water2", p, x + 8, y + 10, 8, 8).gameObject, SpriteClip("water2", 4, true));
    tower.animTap = Animator(Sprite("tap", p, x + 10, y - 15, 8, 8).gameObject, SpriteClip("tap", 4, true));
    tower.animBarrel = Animator(Sprite("waterBarrel", p, x + 12, y - 22, 8, 8).gameObject, SpriteClip("water_barrel", 4, true));
    Icon(p, x, y + 30);
  }
}
