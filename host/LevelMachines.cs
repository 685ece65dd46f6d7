// The level's sites: the totem and an island place, the train, TNT and the blockage, the troll, the lift.
// West of the town hall, on a trunk of nodes going up at x 300: on floating-islands levels the
// totem and the island place it connects; the train to build and the train that leaves at the end;
// the troll and the TNT workshop; the lift; at the top the blockage, and beyond it, on a node
// reached only through the blockage's node, a gold vein.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void MachineSites(Transform t)
  {
    int trunk1 = Node(300, 330, 0), trunk2 = Node(300, 390, trunk1), trunk3 = Node(300, 450, trunk2),
      trunk4 = Node(300, 510, trunk3), blockageNode = Node(300, 570, trunk4), beyondNode = Node(300, 630, blockageNode);

    if (season == LevelInfo.seasonType.floatingIslands)
    {
      FreePlace island = BuildingPlace("islandPlace", t, 325, 360, Node(325, 335, trunk1), FPHelper.ePlace.place);
      island.GetComponent<tk2dSprite>().scale = new Vector3(45, 40, 1);
      TotemSite(t, 275, 360, Node(275, 335, trunk1), t.gameObject.GetComponentsInChildren<FreePlace>());
    }
    TrainSite(t, 275, 420, Node(275, 395, trunk2));
    TrainAtStation(t, 325, 420);
    TrollSite(t, 275, 480, Node(275, 455, trunk3));
    TntSite(t, 325, 480, Node(325, 455, trunk3));
    LiftSite(t, 275, 540, Node(275, 515, trunk4));
    BlockageSite(t, 300, 600, blockageNode);

    GetRes gold = Spot("blockedGold", t, 300, 660, 40, 40, beyondNode, GetRes.eGetResType.Gold, 10);
    gold.kind = 0;
    gold.timeToGet = 2;
    gold.GetComponent<tk2dSprite>().spriteId = gold.GetSpriteId();
    Shine("blockedGoldShine", gold.transform, 300, 670, false);
  }

  // The totem: raised by one worker in 2 s in two build states, then its places can be built on.
  static void TotemSite(Transform t, float x, float y, int node, params FreePlace[] connections)
  {
    GameObject go = Site("totem", t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var totem = go.AddComponent<Totem>();
    totem.connections = connections;
    totem.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20) };
    totem.repairTime = 2;
    totem.spriteOver = Sprite("totemOver", p, x, y, 40, 40);
    totem.selected = Selection(p, x, y - 25);
    totem.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }

  // The train to build: one worker, the left and right halves' build clips (the right half's end
  // drives the built train off), the hand, the wheels, smoke and build dust.
  static void TrainSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("trainBuild", t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var train = go.AddComponent<TrainBuild>();
    train.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 30) };
    train.speedV = new Vector3(0, 60, 0);
    train.animBuildL = Animator(Sprite("trainLeft", p, x - 10, y, 20, 30).gameObject, SpriteClip("buildL1", 20), SpriteClip("buildL2", 10));
    train.animBuildR = Animator(Sprite("trainRight", p, x + 10, y, 20, 30).gameObject, SpriteClip("buildR1", 20), SpriteClip("buildR2", 10));
    train.animHand = Animator(Sprite("trainHand", p, x, y + 10, 10, 10).gameObject, SpriteClip("hand", 4, true));
    train.animWheels = Animator(Sprite("trainWheels", p, x + 10, y - 15, 20, 8).gameObject, SpriteClip("wheels", 4, true));
    train.smoke = Particles("trainSmoke", p);
    train.psBuild = Particles("trainBuildDust", p);
    train.selected = Selection(p, x, y - 25);
    train.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }

  // The train waiting at the station: it leaves when an underground level is complete.
  static void TrainAtStation(Transform t, float x, float y)
  {
    var train = Sprite("train", t, x, y, 40, 30, true).gameObject.AddComponent<Train>();
    train.speed = new Vector3(80, 0, 0);
    train.smoke = Particles("stationSmoke", train.transform);
  }

  // The troll: a worker talks for 2 s, 20 food for 25 gold, as often as the player likes.
  static void TrollSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("troll", t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var troll = go.AddComponent<Changer>();
    troll.need = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Food, 20) };
    troll.receive = new[] { new dRes(dRes.ResType.Gold, 25) };
    troll.changeTime = 2;
    Animator(go, SpriteClip("idle", 4, true), SpriteClip("talk", 4, true));
    troll.selected = Selection(p, x, y - 25);
    troll.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }

  // The TNT workshop: a worker makes five TNT in 3 s, dropped one at a time, once.
  static void TntSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("tnt", t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var tnt = go.AddComponent<Tnt>();
    tnt.neededRes = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20) };
    tnt.produceTime = 3;
    tnt.psSmoke = Particles("tntSmoke", p);
    tnt.selected = Selection(p, x, y - 25);
    tnt.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }

  // The lift: a worker repairs it in 2 s, the broken overlay fading out.
  static void LiftSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("lift", t, x, y, 40, 40, node, 1);
    Transform p = go.transform;
    var lift = go.AddComponent<Lift>();
    lift.Repair = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.Gold, 20), new dRes(dRes.ResType.Food, 10) };
    lift.repairTime = 2;
    lift.speed = 40;
    lift.distance = 100;
    lift.spriteOver = Sprite("liftOver", p, x, y, 40, 40, true);
    lift.wheel = Animator(Sprite("liftWheel", p, x, y + 20, 12, 12).gameObject, SpriteClip("wheel", 4, true));
    lift.cabin = Animator(Sprite("liftCabin", p, x, y - 10, 20, 20).gameObject, SpriteClip("cabin", 4));
    lift.doors = Animator(Sprite("liftDoors", lift.cabin.transform, x, y - 10, 16, 16).gameObject, SpriteClip("doors", 4));
    lift.roof = Rend("liftRoof", p, x, y + 20, true);
    lift.ps = Particles("liftDust", p, false);
    lift.selected = Selection(p, x, y - 25);
    lift.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }

  // The blockage: an obstacle on its node; a worker sets five TNT in 3 s and blows it up.
  static void BlockageSite(Transform t, float x, float y, int node)
  {
    GameObject go = Site("blockage", t, x, y, 50, 40, node, 1);
    go.GetComponent<DPlace>().IsObstacle = true;
    Transform p = go.transform;
    var block = go.AddComponent<Blockage>();
    block.neededRes = new[] { new dRes(dRes.ResType.Worker, 1), new dRes(dRes.ResType.SpecRes1, 5) };
    block.produceTime = 3;
    block.sprOver = Sprite("blockageOver", p, x, y, 50, 40, true);
    block.psExplosion = Particles("explosion", p, false);
    block.selected = Selection(p, x, y - 25);
    block.progress = Arc(p, x, y + 45);
    Icon(p, x, y + 40);
  }
}
