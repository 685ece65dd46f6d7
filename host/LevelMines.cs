// The level's sites: lamps and fog, the fire, the hydrant, the mines.
// North-west of home, a column of two sites a row along a trunk of nodes going up from home: the
// gold mine (broken) and the fruit farm, the forester's house and the fire to light, three
// hydrants with the fires they put out (the first needs two workers, each on its own node), and
// two lamps in the fog that covers the level: the first lamp's light makes the second one
// reachable (its link), and the second one's light shows where the airship lies.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void MineSites(Transform t)
  {
    // A trunk of junctions at x 400 going up from home, and a node of its own beside it for each
    // site: the site stands just above its node (the mines higher, so that their drops land clear
    // of the trees below).
    var trunk = new int[6];
    for (int r = 0; r < trunk.Length; r++) trunk[r] = Node(400, 320 + 60 * r, r == 0 ? 0 : trunk[r - 1]);
    System.Func<int, float, int> own = (r, x) => Node(x, 320 + 60 * r, trunk[r]);

    MineSite("goldMine", t, 375, 370, own(0, 375), Mine.eMineType.GoldMine, dRes.ResType.Gold, 30, true);
    MineSite("fruitFarm", t, 425, 370, own(0, 425), Mine.eMineType.FruitFarm, dRes.ResType.Food, 30, false);
    MineSite("forester", t, 375, 410, own(1, 375), Mine.eMineType.ForesterHouse, dRes.ResType.Wood, 20, false);
    LampSite("fire", t, 425, 410, own(1, 425), Lamp.lampType.fire, new dRes(dRes.ResType.Wood, 5));

    // The first hydrant's two workers stand on its node and on one more beside it.
    int hydrantNode = own(2, 375), side = Node(355, 445, hydrantNode);
    Hydrant first = HydrantSite("hydrant1", t, 375, 470, hydrantNode, 2);
    DPlace place = first.GetComponent<DPlace>();
    place.findMode = TE.eFindMode.specific;
    place.ExtraPoints = new[] { new dPointInfo { idPoint = hydrantNode }, new dPointInfo { idPoint = side } };
    HydrantSite("hydrant2", t, 425, 470, own(2, 425), 1);
    HydrantSite("hydrant3", t, 375, 530, own(3, 375), 1);

    // The fog over the whole level, with a hole around each lamp that opens when it is lit.
    GameObject fog = Obj("fog", t, 0, 0, -5);
    fog.AddComponent<MeshFilter>();
    fog.AddComponent<MeshRenderer>();
    var mesh = fog.AddComponent<FogMesh>();
    mesh.densityX = 32;
    mesh.densityY = 24;
    Lamp lamp1 = LampSite("lamp1", t, 425, 530, own(3, 425), Lamp.lampType.lamp, new dRes(dRes.ResType.Gold, 20));
    Lamp lamp2 = LampSite("lamp2", t, 375, 650, own(5, 375), Lamp.lampType.lamp, new dRes(dRes.ResType.Gold, 20));
    lamp1.links = new Base[] { lamp2 };
    lamp1.holes = new[] { FogHoleAt(fog.transform, 425, 530) };
    lamp2.holes = new[] { FogHoleAt(fog.transform, 375, 650) };
    lamp2.setTaskFindAirship = true;
  }

  // A mine with its parts: a worker repairs it in 1 s for 20 gold; up to three workers inside
  // take 10 of its goods each per 2 s (4 s in the forester's house) until it is empty.
  static Mine MineSite(string name, Transform t, float x, float y, int node, Mine.eMineType type,
    dRes.ResType goods, int amount, bool broken)
  {
    GameObject go = Site(name, t, x, y, 40, 40, node, 3);
    Transform p = go.transform;
    var mine = go.AddComponent<Mine>();
    mine.MineType = type;
    mine.broken = broken;
    mine.typeRes = goods;
    mine.amountRes = amount;
    mine.miningCountPerWorker = 10;
    mine.miningTime = type == Mine.eMineType.ForesterHouse ? 4 : 2;
    mine.repairTime = 1;
    mine.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20) };
    int first = 10 + 20 * (int)type;
    mine.siBroken = first;
    mine.siNormal = first + 1;
    mine.siNoRes = first + 2;
    // The fruit farm's trees, from nearly bare to full, by the food left.
    mine.sprIdState = new[] { first + 3, first + 4, first + 5 };
    mine.spriteOver = Sprite("over", p, x, y, 40, 40);
    mine.selected = Selection(p, x, y - 25);
    mine.progress = Arc(p, x, y + 35);
    mine.produceProgress = Progress("mineProgress", p, x, y + 25, 40, 6);
    mine.particle = Particles("repairDust", p);
    mine.snowRend = Rend("snowCap", p, x, y + 15);
    if (type == Mine.eMineType.GoldMine)
      Animator(go, MineClip("intro", false, first + 6, first + 7, first + 8), MineClip("loop", true, first + 9, first + 10),
        MineClip("end", false, first + 7, first + 6, first + 1));
    else if (type == Mine.eMineType.ForesterHouse)
    {
      mine.lampAnim = Animator(Sprite("foresterLamp", p, x + 12, y + 12, 10, 10).gameObject, MineClip("lamp_start", false,
        first + 6, first + 7), MineClip("lamp_loop", true, first + 8, first + 9), MineClip("lamp_end", false, first + 7, first + 6));
      mine.bodyAnim = Animator(Sprite("foresterBody", p, x - 12, y - 5, 16, 24).gameObject,
        MineClip("forester_out", false, first + 10, first + 11, first + 12, first + 13, first + 14));
    }
    Icon(p, x, y + 30);
    return mine;
  }

  // A lamp (its light clears the fog in its holes) or a fire to light; a worker takes 1 s.
  static Lamp LampSite(string name, Transform t, float x, float y, int node, Lamp.lampType type, dRes cost)
  {
    GameObject go = Site(name, t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var lamp = go.AddComponent<Lamp>();
    lamp.lType = type;
    lamp.links = new Base[0];
    lamp.holes = new FogHole[0];
    lamp.Repair = new[] { new dRes(dRes.ResType.Worker, 1), cost };
    lamp.repairTime = 1;
    lamp.selected = Selection(p, x, y - 25);
    lamp.progress = Arc(p, x, y + 35);
    lamp.spriteOver = Sprite("over", p, x, y, 40, 40);
    if (type == Lamp.lampType.fire) lamp.ps = Particles("flame", p);
    Icon(p, x, y + 30);
    return lamp;
  }

  // A hole in the fog: a round one that grows from 30 to 120 px at 100 px a second.
  static FogHole FogHoleAt(Transform fog, float x, float y)
  {
    var hole = Add<FogHole>("fogHole", fog, x, y);
    hole.sprite = hole.gameObject.AddComponent<tk2dSprite>();
    hole.coll = hole.gameObject.AddComponent<d2DCircleCollider>();
    hole.spriteSize = 1;
    hole.maxRad = 120;
    hole.speed = 100;
    return hole;
  }

  // A hydrant that its workers repair in 1 s, then they put out the fire beside it in 2 s.
  static Hydrant HydrantSite(string name, Transform t, float x, float y, int node, int workers)
  {
    GameObject go = Site(name, t, x, y, 40, 40, node, workers);
    Transform p = go.transform;
    var hydrant = go.AddComponent<Hydrant>();
    hydrant.Repair = new[] { new dRes(dRes.ResType.Worker, workers), new dRes(dRes.ResType.Gold, 10) };
    hydrant.repairTime = 1;
    hydrant.extinguishTime = 2;
    hydrant.sprIdState = new[] { 80, 81, 82 };
    hydrant.selected = Selection(p, x, y - 25);
    hydrant.progress = Arc(p, x, y + 35);
    hydrant.spriteOver = Sprite("over", p, x, y, 40, 40);
    hydrant.psBuild = Particles("buildDust", p);
    hydrant.psWater = Particles("water", p);
    hydrant.fog = Particles("steam", p);
    GameObject fire = Obj("burning", p, x + 15, y + 20);
    foreach (string flame in new[] { "flames", "sparks", "smoke" })
    {
      ParticleSystem ps = Particles(flame, fire.transform);
      ps.transform.position = fire.transform.position;
      ps.emissionRate = 30;
      ps.Play();
    }
    hydrant.fireRoot = fire;
    Icon(p, x, y + 30);
    return hydrant;
  }

  // A sprite clip of the given frames at 10 a second.
  static tk2dSpriteAnimationClip MineClip(string name, bool loop, params int[] ids)
  {
    tk2dSpriteAnimationClip clip = SpriteClip(name, ids.Length, loop);
    for (int i = 0; i < ids.Length; i++) clip.frames[i].spriteId = ids[i];
    return clip;
  }
}
