// The level's sites: deliveries, the festival, the big builds, barrel and rum, the water tower and its grapes.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void WorkSites(Transform t)
  {
  }
}
