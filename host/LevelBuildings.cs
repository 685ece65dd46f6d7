// The level's building places: houses, sawmill, market, bank and lab.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void BuildingSites(Transform t)
  {
  }
}
