using System.IO;
using UnityEngine;
using Xunit;

// A seeker on a 20x20 grid of 10-unit cells walks to a clicked point around a wall.
public class SeekerTests : GameTest
{
  [Fact]
  public void SeekerWalksAroundWallToClickedPoint()
  {
    ToMenu(); // past the splash, whose end loads scene 1 in place of what is open
    Engine.RegisterScene(100, () =>
    {
      PathFind grid = new GameObject("grid").AddComponent<PathFind>();
      grid.size = 10; grid.width = 20; grid.height = 20;
      grid.heuristic = Heuristic.HeuristicTypes.euclidean;
      // The wall covers columns 9-10, rows 1-15: the only way past is over its top.
      Place wall = new GameObject("wall").AddComponent<Place>();
      wall.transform.position = new Vector3(100, 85, 85);
      wall.size = new Vector2(20, 150);
      grid.Scan(); // the grid the scene holds, as the editor bakes it
      GameObject unit = new GameObject("seeker");
      unit.transform.position = new Vector3(45, 45, 45);
      unit.AddComponent<Seeker>().pathFind = grid;
    });
    Engine.LoadScene(100, true);
    Runner.Frames(1);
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
