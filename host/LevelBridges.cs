// The level's sites: bridges, rails, stairs, the power station and the characters fed to pass.
using UnityEngine;
using static Build;

static partial class LevelScene
{
  static void BridgeSites(Transform t)
  {
  }
}
