// Scene 59, the grid seeker: a 20x20 grid of 10-unit cells with a wall, and one seeker that walks
// to each clicked point around the wall.
using UnityEngine;
using static Build;

static class SeekerScene
{
  public static void Load()
  {
    PathFind grid = Add<PathFind>("grid");
    grid.size = 10; grid.width = 20; grid.height = 20;
    grid.heuristic = Heuristic.HeuristicTypes.euclidean;
    // The wall covers columns 9-10, rows 1-15: the only way past is over its top.
    Place wall = Obj("wall", null, 100, 85, 85).AddComponent<Place>();
    wall.size = new Vector2(20, 150);
    grid.Scan(); // the grid the scene holds, as the editor bakes it
    Obj("seeker", null, 45, 45, 45).AddComponent<Seeker>().pathFind = grid;
  }
}
