// The level's sites: bridges, rails, stairs, the power station and the characters fed to pass.
// North-west of home a trunk of nodes goes up the block; each kind stands on a node of its own
// off the trunk, rails and stairs at the bottom, the characters above them. At the top of the
// trunk the bridge closes the way to the berries beyond it until it is repaired.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void BridgeSites(Transform t)
  {
    int trunk = 0;
    var left = new int[4];
    var right = new int[4];
    for (int i = 0; i < 4; i++)
    {
      float y = 310 + 80 * i;
      trunk = Node(175, y, trunk);
      left[i] = Node(125, y, trunk);
      right[i] = Node(225, y, trunk);
    }
    int bridgeNode = Node(175, 600, trunk);
    int beyondNode = Node(175, 650, bridgeNode);

    Bridge bridge = BridgeSite("bridge", t, 175, 620, bridgeNode, Bridge.eBridgeType.Bridge, PlaceRes(1, gold: 20));
    bridge.bridgeDir = 1;
    bridge.psRepair = Particles("repairDust", bridge.transform);
    BridgeSite("rails", t, 125, 340, left[0], Bridge.eBridgeType.Rails, PlaceRes(1, gold: 10));
    BridgeSite("stairs", t, 225, 340, right[0], Bridge.eBridgeType.Stairs, PlaceRes(1, gold: 10));
    Bridge station = BridgeSite("powerStation", t, 125, 420, left[1], Bridge.eBridgeType.PowerStation, PlaceRes(1, gold: 20));
    Animator(station.gameObject, SpriteClip("run", 4, true));

    Bridge gendalf = BridgeSite("gendalf", t, 225, 420, right[1], Bridge.eBridgeType.Gendalf, PlaceRes(1, food: 10));
    // The wizard idles from the start; his staff hits the ground on the bang's third frame.
    Animator(gendalf.gameObject, SpriteClip("idle", 6, true), SpriteClip("bang", 6, false, 2)).Play("idle");
    gendalf.ps = Particles("staffHit", gendalf.transform, false);
    Bridge plant = BridgeSite("plant", t, 125, 500, left[2], Bridge.eBridgeType.Plant, PlaceRes(1, food: 10));
    plant.repairTime = 3;
    Animator(plant.gameObject, SpriteClip("tile", 6), SpriteClip("select", 4), SpriteClip("buy", 8));
    Bridge yeti = BridgeSite("yeti", t, 225, 500, right[2], Bridge.eBridgeType.Yeti, PlaceRes(1, food: 10));
    // "talk" is the yeti's idle; "start" once when fed, then back to "talk".
    Animator(yeti.gameObject, SpriteClip("talk", 6, true), SpriteClip("start", 6)).Play("talk");
    Bridge robot = BridgeSite("robot", t, 125, 580, left[3], Bridge.eBridgeType.Robot, PlaceRes(1, gold: 10));
    Animator(robot.gameObject, SpriteClip("talk", 6, true));
    Bridge mermaid = BridgeSite("mermaid", t, 225, 580, right[3], Bridge.eBridgeType.Mermaid, PlaceRes(1, food: 10));
    Animator(mermaid.gameObject, SpriteClip("idle", 6), SpriteClip("talk", 6, true));

    GetRes berries = Spot("bridgeBerries", t, 175, 670, 40, 40, beyondNode, GetRes.eGetResType.Berry, 5);
    berries.GetComponent<tk2dSprite>().spriteId = 3;
  }

  // A Bridge of that kind on its node, an obstacle on the way until it is repaired or fed: the
  // cost (a worker first), 2 s of work, its selection, progress arc and stars when it is done.
  // Bridges, rails, stairs and the station fade from their broken sprite to the repaired one.
  static Bridge BridgeSite(string name, Transform t, float x, float y, int node, Bridge.eBridgeType type, dRes[] repair)
  {
    GameObject go = Site(name, t, x, y, 40, 40, node, 1);
    go.GetComponent<DPlace>().IsObstacle = true;
    Transform p = go.transform;
    var bridge = go.AddComponent<Bridge>();
    bridge.BridgeType = type;
    bridge.Repair = repair;
    bridge.repairTime = 2;
    if (type <= Bridge.eBridgeType.PowerStation)
    {
      bridge.siBroken = new[] { 60, 61 };
      bridge.siNormal = new[] { 62, 63 };
      bridge.spriteOver = Sprite("over", p, x, y, 40, 40);
    }
    bridge.selected = Selection(p, x, y - 25);
    bridge.progress = Arc(p, x, y + 25);
    bridge.hidePs = Particles("stars", p, false);
    return bridge;
  }
}
