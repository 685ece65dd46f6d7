using System.IO;
using UnityEngine;
using Xunit;

// The grid seeker's scene, as --seeker opens it: the seeker walks to a clicked point around the wall.
public class SeekerTests : GameTest
{
  [Fact]
  public void SeekerWalksAroundWallToClickedPoint()
  {
    Runner.Start(seeker: true);
    Transform seeker = GameObject.Find("seeker").transform;

    var log = new StringWriter();
    Console.SetOut(log);
    var track = new List<Vector3>();
    try
    {
      // The seeker reads the mouse's pixels as a world point.
      Engine.MouseTo(155, 45);
      Engine.MouseDown();
      Runner.Frames(1);
      Engine.MouseUp();
      track.Add(seeker.position);
      for (int i = 0; i < 300; i++) { Runner.Frames(1); track.Add(seeker.position); }
    }
    finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
    Console.WriteLine(log.ToString());

    Assert.True(Vector2.Distance(track[0], new Vector2(45, 45)) < 5, "starts at " + track[0]);
    Assert.True(Vector2.Distance(seeker.position, new Vector2(155, 45)) < 5, "ends at " + seeker.position);
    Assert.Contains(track, p => p.y > 160);
    Assert.DoesNotContain(track, p => p.x > 90 && p.x < 110 && p.y < 160);
    Assert.Contains("duration = ", log.ToString());
    Assert.Contains("arrive", log.ToString());
  }
}
