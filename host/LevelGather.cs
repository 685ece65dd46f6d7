// The level's gathering sites: trees to cut, spots to gather from, lumber to clear.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void GatherSites(Transform t)
  {
  }
}
