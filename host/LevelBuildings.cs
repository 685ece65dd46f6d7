// The level's building places: houses, sawmill, market, bank and lab. Three empty places, a built
// house and a broken one (frozen on winter levels), each on its own node east of home.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  // The places that start with a built house (the level-1 cut scene breaks them).
  public static FreePlace[] HousePlaces;

  static void BuildingSites(Transform t)
  {
    int a = Node(660, 380, 0), b = Node(800, 380, a), c = Node(900, 500, b), d = Node(670, 560, a), e = Node(790, 600, d);
    BuildingPlace("place1", t, 660, 420, a, FPHelper.ePlace.place);
    BuildingPlace("place2", t, 800, 420, b, FPHelper.ePlace.place);
    BuildingPlace("place3", t, 900, 540, c, FPHelper.ePlace.place);
    HousePlaces = new[] {
      BuildingPlace("house1", t, 670, 600, d, FPHelper.ePlace.house1),
      BuildingPlace("house2", t, 790, 640, e, FPHelper.ePlace.house2, true) };
  }

  // A FreePlace with the inspector data and parts a scene gives it; rent every 8 s.
  static FreePlace BuildingPlace(string name, Transform t, float x, float y, int node, FPHelper.ePlace type, bool broken = false)
  {
    GameObject go = Site(name, t, x, y, 90, 70, node, 2);
    Transform p = go.transform;
    var fp = go.AddComponent<FreePlace>();
    fp.ePlaceType = type;
    fp.broken = broken;
    fp.produceTime = 8;
    fp.house = HouseRows();
    fp.sawmill = ExchangeRows(BuildRow(30), PlaceRes(1, food: 10), PlaceRes(0, wood: 10), PlaceRes(1, food: 20),
      PlaceRes(0, wood: 25), PlaceRes(1, food: 30), PlaceRes(0, wood: 40));
    fp.market = ExchangeRows(BuildRow(30), PlaceRes(1, wood: 10), PlaceRes(0, food: 15), PlaceRes(1, wood: 20),
      PlaceRes(0, food: 30), PlaceRes(1, wood: 30), PlaceRes(0, food: 50));
    fp.bank = new bank_t { BuildInfo = BuildRow(50), points = new[] { 0 } };
    fp.lab = new bonus_t { BuildInfo = BuildRow(40), FillUpSpeed = PlaceRes(1, gold: 10),
      FillUpTimeStop = PlaceRes(1, gold: 20), delayRenta = 30, points = new[] { 0 } };
    // The bank and sawmill clips play on the place's own sprite: they keep its built frame.
    Animator(go, OneSprite(SpriteClip("bank_open", 4), 40), OneSprite(SpriteClip("bank_close", 4), 40),
      OneSprite(SpriteClip("sawmill_run", 6, true), 27));
    fp.sprOver = Sprite("over", p, x, y, 90, 70);
    fp.snowSpr = Sprite("snowCap", p, x, y + 25, 90, 30);
    fp.selected = Selection(p, x, y - 40);
    fp.progress = Arc(p, x, y + 55);
    fp.produceProgress = Progress("rentProgress", p, x, y + 45, 60, 8);
    fp.anim1 = Animator(Sprite("labClock", p, x - 25, y + 20, 16, 16).gameObject, SpriteClip("lab_clock", 8));
    fp.anim2 = Animator(Sprite("labSpyglass", p, x + 25, y + 20, 16, 16).gameObject,
      SpriteClip("lab_spyglass1", 6), SpriteClip("lab_spyglass2", 6));
    fp.trader = Animator(Sprite("trader", p, x - 30, y - 20, 20, 30).gameObject,
      SpriteClip("trader_idle", 8, true), SpriteClip("trader_talk", 8, true));
    fp.particle = Particles("buildDust", p);
    fp.psBuild = Particles("buildDone", p, false);
    fp.psUpgrade = Particles("upgradeDone", p, false);
    fp.upgrade = Sprite("upgrade", p, x, y, 30, 20).gameObject.AddComponent<HouseUpgrade>();
    fp.upgrade.animFlag = Animator(Sprite("flag", fp.upgrade.transform, x, y + 15, 10, 16).gameObject, SpriteClip("flag", 4, true));
    fp.defense = Sprite("defense", p, x, y, 30, 20).gameObject.AddComponent<HouseDefense>();
    Animator(fp.defense.gameObject, OneSprite(SpriteClip("furnace", 4, true), 311));
    fp.defense.psGarden = Particles("gardenFx", fp.defense.transform);
    fp.defense.psFurnace = Particles("furnaceSmoke", fp.defense.transform);
    Icon(p, x + 30, y + 30);
    return fp;
  }

  // The house rows by house level 0 (an empty place) to 4: rent, costs, upgrades, defenses, cures,
  // and where the upgrade, garden and furnace sit on the house.
  static house_t HouseRows()
  {
    return new house_t {
      produceGold = new[] { 0, 8, 12, 16, 24 },
      bonusGold = new[] { 0, 4, 6, 8, 12 },
      defenseGold = new[] { 0, 3, 6, 9, 12 },
      BuildInfo = new[] { BuildRow(0), BuildRow(20), BuildRow(30, food: 10), BuildRow(40, wood: 10),
        new buildInfo { Build = PlaceRes(2, gold: 60, wood: 20), Repair = PlaceRes(1, gold: 30), Destroy = PlaceRes(1) } },
      Upgrades = Many(5, i => new houseUp_t { Upgrade = PlaceRes(1, gold: 10 + 10 * i, wood: i > 2 ? 10 : 0),
        Defense = PlaceRes(1, food: 10 * i, stone: i > 2 ? 5 : 0) }),
      Remedy = Many(5, i => new houseCure_t { UnFreeze = PlaceRes(1, food: 5 + 5 * i) }),
      points1 = new[] { 0 }, points2 = new[] { 0 }, points3 = new[] { 0 }, points4 = new[] { 0 },
      upgradePos = new defensePos_t { pos = Many(5, i => new Vector3(-30, 25, -1)) },
      gardenPos = new defensePos_t { pos = Many(5, i => new Vector3(35, -20, -1)) },
      furnacePos = new defensePos_t { pos = Many(5, i => new Vector3(30, 30, -1)) } };
  }

  // Build at that gold (and food or wood), repair at half the gold, demolish with one worker.
  static buildInfo BuildRow(int gold, int food = 0, int wood = 0)
  {
    return new buildInfo { Build = PlaceRes(1, gold, food, wood), Repair = PlaceRes(1, gold / 2), Destroy = PlaceRes(1) };
  }

  // Three exchanges (need, receive) of a sawmill or market.
  static buildExchange_t ExchangeRows(buildInfo build, params dRes[][] rows)
  {
    return new buildExchange_t { BuildInfo = build, points = new[] { 0 },
      ExchangeInfo = Many(3, i => new exchange_t { Need = rows[2 * i], Receave = rows[2 * i + 1] }) };
  }

  // A cost or a yield: the workers first (FreePlace sends as many as its first entry says), then
  // the goods that are not zero.
  static dRes[] PlaceRes(int workers, int gold = 0, int food = 0, int wood = 0, int stone = 0)
  {
    var all = new System.Collections.Generic.List<dRes>();
    if (workers > 0) all.Add(new dRes(dRes.ResType.Worker, workers));
    int[] counts = { gold, food, wood, stone };
    for (int i = 0; i < counts.Length; i++)
      if (counts[i] > 0) all.Add(new dRes((dRes.ResType)i, counts[i]));
    return all.ToArray();
  }

  // A clip whose frames all show one sprite.
  static tk2dSpriteAnimationClip OneSprite(tk2dSpriteAnimationClip clip, int spriteId)
  {
    foreach (tk2dSpriteAnimationFrame f in clip.frames) f.spriteId = spriteId;
    return clip;
  }
}
