// The level's gathering sites: trees to cut, spots to gather from, lumber to clear.
// West of home a group of three trees; east of home berries, mushrooms, then the lumber that
// closes the way to the gold beyond it; south of home the chest and the crystal.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void GatherSites(Transform t)
  {
    TreeGroup(t);

    int berryNode = Node(620, 200, 0);
    int mushroomNode = Node(700, 200, berryNode);
    int lumberNode = Node(780, 200, mushroomNode);
    int goldNode = Node(860, 200, lumberNode);
    int chestNode = Node(460, 170, 0);
    int crystalNode = Node(580, 165, 0);

    GetRes berries = Spot("berries", t, 620, 240, 50, 40, berryNode, GetRes.eGetResType.Berry, 5);
    berries.GetComponent<tk2dSprite>().spriteId = 3;

    GetRes mushrooms = Spot("mushrooms", t, 700, 240, 40, 40, mushroomNode, GetRes.eGetResType.Mushrooms, 5);
    mushrooms.timeToGrow = 8;
    mushrooms.GetComponent<tk2dSprite>().spriteId = 4;
    Animator(mushrooms.gameObject, SpriteClip("grow", 5));
    Shine("mushroomGlow", mushrooms.transform, 700, 250, false);

    GetRes lumber = Spot("lumber", t, 780, 235, 60, 40, lumberNode, GetRes.eGetResType.Lumber, 10);
    lumber.GetComponent<DPlace>().IsObstacle = true;
    // The way beyond the lumber: its place is cut off until the lumber is cleared.
    GameObject way = Obj("lumberWay", lumber.transform, 860, 200);
    var wayPlace = way.AddComponent<DPlace>();
    wayPlace.Point = new dPointInfo { idPoint = goldNode };
    wayPlace.ExtraPoints = new dPointInfo[0];
    way.AddComponent<ClearWay>();

    GetRes gold = Spot("goldVein", t, 860, 245, 50, 50, goldNode, GetRes.eGetResType.Gold, 10);
    gold.kind = 0;
    gold.timeToGet = 2;
    gold.GetComponent<tk2dSprite>().spriteId = gold.GetSpriteId();
    Shine("goldShine", gold.transform, 860, 260, false);

    GetRes chest = Spot("chest", t, 460, 195, 40, 30, chestNode, GetRes.eGetResType.Chest, 0);
    chest.addResPerVisit = new[] { new dRes(dRes.ResType.Gold, 30), new dRes(dRes.ResType.Food, 10) };
    Animator(chest.gameObject, SpriteClip("open", 4, false, 2));
    Shine("chestShine", chest.transform, 460, 205, true);

    GetRes crystal = Spot("crystal", t, 580, 195, 40, 40, crystalNode, GetRes.eGetResType.Crystal, 5);
    crystal.gameObject.AddComponent<d2DCircleCollider>().radius = 30;
    crystal.kind = 0;
    crystal.timeToGet = 2;
    crystal.GetComponent<tk2dSprite>().spriteId = crystal.GetSpriteId();
    Shine("crystalShine", crystal.transform, 580, 210, true);
  }

  // A spot's looping sparkle; playing from the start when the spot's code does not start it.
  static void Shine(string name, Transform parent, float x, float y, bool playing)
  {
    ParticleSystem ps = Particles(name, parent);
    ps.transform.position = new Vector3(x, y, 0);
    if (playing) ps.Play();
  }

  // A spot to gather from: its sprite and place, the kind and amount per visit, its action icon.
  static GetRes Spot(string name, Transform parent, float x, float y, float w, float h, int node,
    GetRes.eGetResType type, int amount)
  {
    GameObject go = Site(name, parent, x, y, w, h, node, 1);
    var res = go.AddComponent<GetRes>();
    res.GetResType = type;
    res.amountRes = amount;
    res.addResPerVisit = new dRes[0];
    Icon(go.transform, x, y + h / 2 + 20);
    return res;
  }

  // Three trees on a row of nodes west of home, cut one a click; the group shows one icon. The
  // group's object comes after its trees, so that it reads their hover of the same frame. In
  // winter the trees are snowy: snow on top that falls at the first hit.
  static void TreeGroup(Transform t)
  {
    bool winter = season == LevelInfo.seasonType.winter;
    int[] sprites = winter ? new[] { 71, 28, 59 } : new[] { 149, 150, 141 };
    int node = 0;
    var trees = new TreeForCut[3];
    for (int i = 0; i < trees.Length; i++)
    {
      float x = 400 - 60 * i;
      node = Node(x, 200, node);
      GameObject tree = Site("tree" + (i + 1), null, x, 245, 40, 70, node, 1);
      tree.GetComponent<tk2dSprite>().spriteId = sprites[i];
      var shake = tree.AddComponent<Animation>();
      shake.clip = Clip("Tree_Elka_1_srub", 0.3f);
      trees[i] = tree.AddComponent<TreeForCut>();
      trees[i].AddWood = 10;
      if (winter)
      {
        trees[i].snowSprite = Sprite("treeSnow", tree.transform, x, 270, 40, 20, true);
        trees[i].snowParticle = Particles("snowFall", tree.transform, false);
      }
    }
    GameObject go = Obj("trees", t, 340, 245);
    foreach (TreeForCut tree in trees) tree.transform.parent = go.transform;
    var group = go.AddComponent<Trees>();
    group.TreeArray = trees;
    group.actionIcon = Icon(go.transform, 340, 300);
  }
}
