// The level's sites: lamps and fog, the fire, the hydrant, the mines.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void MineSites(Transform t)
  {
  }
}
