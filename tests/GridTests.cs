using System.Collections.Generic;
using System.IO;
using JaltaTro;
using Microsoft.Xna.Framework;
using Xunit;

public class GridTests
{
    // 5 columns by 4 rows of 4-unit tiles, tile 0 centred at (2, 0, 2); rows are given top down
    static void Load(params string[] map)
    {
        Directory.CreateDirectory("Content/Grid");
        File.WriteAllText("Content/Grid/GridTest.txt", "5\n4\n4\n2\n0\n2\n" + string.Join("\n", map) + "\n");
        Grid.StaticInit(null, "GridTest.txt");
    }

    [Fact]
    public void PathGoesAroundBlockedTiles()
    {
        Load(".....",
             "..X..",
             ".....",
             ".....");
        // a tank stands on tile 2 and the moving tank's own tile 6 is blocked too, as Team.update marks them
        Grid.setTileCollisionFlag(2, TileCollisionStatus.BLOCKED);
        Grid.setTileCollisionFlag(6, TileCollisionStatus.BLOCKED);

        IList<int> path = Grid.BuildPath_AStar(6, 8);

        // from the goal back to the start, one neighbouring tile a step, never onto a blocked tile
        Assert.Equal(8, path[0]);
        Assert.Equal(6, path[path.Count - 1]);
        for (int i = 0; i < path.Count - 1; i++)
        {
            Assert.Equal(TileCollisionStatus.NOT_BLOCKED, Grid.getTileCollisionFlag(path[i]));
            Assert.True(Grid.Distance(path[i], path[i + 1]) < 2 * Grid.getTileDimension());
        }
        // 6 -> 11 -> 12 -> 13 -> 8: the diagonals past the blocked 7 are not cut
        Assert.Equal(5, path.Count);
    }

    [Fact]
    public void NoPathThroughBlockedTiles()
    {
        Load("..X..",
             "..X..",
             ".X...",
             ".X...");
        Assert.Empty(Grid.BuildPath_AStar(5, 9));
        // nor onto one
        Assert.Empty(Grid.BuildPath_AStar(0, 2));
    }

    [Fact]
    public void DistanceIsInWorldUnitsBetweenTileCentres()
    {
        Load(".....", ".....", ".....", ".....");
        Assert.Equal(new Vector3(14, 0, 10), Grid.getTilePosition(13));
        // three tiles along a row is 12 units: outside a radius of 12, inside 13
        Assert.False(Grid.Distance(5, 8) < 12);
        Assert.True(Grid.Distance(5, 8) < 13);
        Assert.Equal(20f, Grid.Distance(0, 19));
        // no tile (a missing command centre) is within no radius
        Assert.False(Grid.Distance(5, -1) < 1000);
    }

    [Fact]
    public void MouseSelectionPicksTheTileUnderTheRay()
    {
        Load(".....", ".....", ".....", ".....");
        // looking down at an angle from above tile 0 onto the centre of tile 13
        Vector3 eye = new Vector3(2, 20, 2);
        Ray ray = new Ray(eye, Vector3.Normalize(new Vector3(14, 0, 10) - eye));
        Assert.Equal(13, Grid.mouseSelection(ray));
        Assert.Equal(-1, Grid.mouseSelection(new Ray(eye, Vector3.Up)));
        Assert.Equal(-1, Grid.mouseSelection(new Ray(new Vector3(50, 20, 50), Vector3.Down)));
    }

    [Fact]
    public void RandomFreeTileIsNeverBlocked()
    {
        Load("XXXX.",
             "XXXXX",
             "X.XXX",
             "XXXXX");
        Grid.setTileCollisionFlag(4, TileCollisionStatus.BLOCKED);
        Grid.setTileCollisionFlag(4, TileCollisionStatus.NOT_BLOCKED);
        Grid.setTileCollisionFlag(11, TileCollisionStatus.BLOCKED);
        Grid.setTileCollionFlagBlock(18, TileCollisionStatus.NOT_BLOCKED);
        // the window runs past both ends, as id - 40 .. id + 40 does
        for (int i = 0; i < 50; i++)
        {
            int tile = Grid.getRandomNonCollidingTile(-40, 60);
            Assert.Contains(tile, new[] { 4, 12, 13, 14, 17, 18, 19 });
        }
        Assert.Equal(-1, Grid.getRandomNonCollidingTile(5, 10));
    }
}
