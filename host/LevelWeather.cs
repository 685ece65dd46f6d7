// The level's events and ambient life, by season: the desert's raiders and the winter blizzard
// (GameEvents) that break undefended houses, the weather, waves, tumbleweeds, a fly, and the
// season's ambient sound.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  // Raiders come at 40 s and 80 s of play in the desert, one to each building place; the blizzard
  // at the same times in winter, blowing once from the warning to the blow.
  static void EventSites(Transform t, CurveMove events)
  {
    if (season != LevelInfo.seasonType.desert && season != LevelInfo.seasonType.winter) return;
    var ev = Add<GameEvents>("events", t);
    ev.useEvents = true;
    ev.timers = new float[] { 40, 40 };
    ev.progr = Progress("eventTimerBar", events.transform, 512, 690, 200, 10);
    ev.move = events;
    ev.places = t.gameObject.GetComponentsInChildren<FreePlace>();
    ev.blizzard = Particles("blizzard", ev.transform, false);
    ev.blizzard.duration = 16;
    ev.attackers = System.Array.ConvertAll(ev.places, house => Raider(ev.transform, house));
  }

  // A raider runs to its house; its clip calls Attack when it arrives and ParticleOff as it leaves.
  static AttackHouse Raider(Transform parent, FreePlace house)
  {
    var raider = Add<AttackHouse>("raider", parent, house.transform.position.x, house.transform.position.y + 60);
    raider.target = house;
    var clip = Clip("raid", 3);
    clip.AddEvent(new AnimationEvent { time = 1.5f, functionName = "Attack" });
    clip.AddEvent(new AnimationEvent { time = 2.5f, functionName = "ParticleOff" });
    raider.gameObject.AddComponent<Animation>().clip = clip;
    raider.gameObject.AddComponent<ParticleSystem>();
    return raider;
  }

  static void AmbientSites(Transform t)
  {
    Add<AmbientFx>("ambient", t).ambientVolume = 0.5f;
    if (season == LevelInfo.seasonType.desert)
    {
      var tumble = Add<Tumbleweed>("tumbleweeds", t);
      tumble.delay = new Vector2(5, 10);
      tumble.tw = Many(2, i => new TwoAnims {
        animMove = Anim("tumbleweed" + (i + 1), tumble.transform, Clip("roll", 4)),
        animJump = Anim("tumbleweedJump" + (i + 1), tumble.transform, Clip("jump", 4)) });
    }
    if (season == LevelInfo.seasonType.floatingIslands || season == LevelInfo.seasonType.mistyIslands)
      for (int i = 0; i < 2; i++)
      {
        var wave = Add<Wave>("wave" + (i + 1), t);
        wave.gameObject.AddComponent<tk2dSprite>();
        wave.pt1 = new Vector2(40 + 500 * i, 160);
        wave.pt2 = new Vector2(400 + 500 * i, 160);
        wave.speedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f), new Keyframe(1.5f, -1));
      }
    if (season == LevelInfo.seasonType.startLoc)
      Add<fly>("fly", t, 100, 650).dir = new Vector3(1, 0, 0);
    if (season == LevelInfo.seasonType.underGround)
    {
      var drops = Particles("waterfall", t);
      drops.gameObject.AddComponent<ForParticle>().playBackSpeed = 0.5f;
      drops.Play();
    }
    if (season == LevelInfo.seasonType.desert || season == LevelInfo.seasonType.underGround) return;
    var weather = Add<Weather>("weather", t);
    weather.type = season == LevelInfo.seasonType.winter ? Weather.RainType.snow
      : season == LevelInfo.seasonType.techno ? Weather.RainType.heavy : Weather.RainType.light;
    weather.withShade = true;
    weather.withLightning = weather.type == Weather.RainType.heavy;
    weather.rainStartTimer = 20;
    weather.playTime = new Vector2(20, 30);
    weather.rainDelay = new Vector2(30, 60);
    weather.flashDelay = new Vector2(3, 6);
    weather.upSpeed = 8;
    weather.downSpeed = 2;
    weather.shade = Shade("weatherShade", weather.transform);
    weather.lightning = Shade("lightning", weather.transform);
    weather.lightRain = Particles("lightRain", weather.transform);
    weather.heavyRain1 = Particles("heavyRain", weather.transform);
    weather.heavyRain2 = Particles("heavyRainFar", weather.transform);
    weather.snow = Particles("snow", weather.transform);
    weather.psLightRays = Particles("lightRays", weather.transform);
    weather.psLightRays.Play();
  }

  static ShadeBase Shade(string name, Transform parent)
  {
    var shade = Add<ShadeBase>(name, parent, 512, 384);
    shade.sprite = Sprite(name + "Sprite", shade.transform, 512, 384, 683, 384);
    return shade;
  }
}
