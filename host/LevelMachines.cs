// The level's sites: the totem and an island place, the train, TNT and the blockage, the troll, the lift.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void MachineSites(Transform t)
  {
  }
}
