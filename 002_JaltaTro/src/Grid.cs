using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace JaltaTro
{
    /// <summary>
    /// The map's tile grid: tile positions, collision flags, display status and path finding.
    /// Tile IDs run row by row: ID = row * columns + column, the column along X and the row along
    /// Z. An ID outside the grid, such as -1, is no tile: it has no position (Vector3.Zero), is
    /// farther than any distance, reads as COLLIDING and is ignored by the setters.
    /// </summary>
    public static class Grid
    {
        // all tiles of the map, indexed by tile ID
        private static Tile[] tiles = new Tile[0];

        // layout of the grid
        private static int columns;
        private static int rows;
        private static int tileDimension;

        // the tiles that carry a display status, gathered once a frame by Update
        private static List<int> statusTiles = new List<int>();

        // the tile model is only loaded when the grid is first drawn
        private static ContentManager content;
        private static bool modelLoaded;

        private static Random rand = new Random();

        // reads Content/Grid/<fileName>: columns, rows, tile dimension, then the X, Y and Z of
        // tile 0's centre, one value a line, then one line per row with a character per tile,
        // 'X' for a blocked tile and '.' for a free one
        public static void StaticInit(ContentManager Content, string fileName)
        {
            content = Content;
            modelLoaded = false;
            statusTiles.Clear();

            StreamReader stream = new StreamReader("Content/Grid/" + fileName);
            columns = int.Parse(stream.ReadLine());
            rows = int.Parse(stream.ReadLine());
            tileDimension = int.Parse(stream.ReadLine());
            float x = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
            float y = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
            float z = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);

            tiles = new Tile[columns * rows];
            for (int r = 0; r < rows; r++)
            {
                string line = stream.ReadLine();
                for (int c = 0; c < columns; c++)
                {
                    Vector3 pos = new Vector3(x + c * tileDimension, y, z + r * tileDimension);
                    tiles[r * columns + c] = new Tile(pos, line[c] == 'X', tileDimension, r * columns + c);
                }
            }
            stream.Close();
        }

        // the tile with this ID, or null when the ID is no tile
        private static Tile getTile(int ID)
        {
            if (ID < 0 || ID >= tiles.Length)
            {
                return null;
            }
            return tiles[ID];
        }

        public static int getNumberTiles()
        {
            return tiles.Length;
        }

        public static Vector3 getTilePosition(int ID)
        {
            Tile tile = getTile(ID);
            if (tile == null)
            {
                return Vector3.Zero;
            }
            return tile.getPosition();
        }

        // returned as a float so that callers dividing it get fractions of a tile
        public static float getTileDimension()
        {
            return tileDimension;
        }

        // distance in world units between the centres of two tiles
        public static float Distance(int ID1, int ID2)
        {
            if (getTile(ID1) == null || getTile(ID2) == null)
            {
                return float.MaxValue;
            }
            return Vector3.Distance(tiles[ID1].getPosition(), tiles[ID2].getPosition());
        }

        // the block of tiles a base covers: the tile and its eight neighbours, those off the grid
        // left out
        public static int[] getBlockIDs(int ID)
        {
            List<int> block = new List<int>();
            if (getTile(ID) != null)
            {
                int row = ID / columns;
                int column = ID % columns;
                for (int r = row - 1; r <= row + 1; r++)
                {
                    for (int c = column - 1; c <= column + 1; c++)
                    {
                        if (r >= 0 && r < rows && c >= 0 && c < columns)
                        {
                            block.Add(r * columns + c);
                        }
                    }
                }
            }
            return block.ToArray();
        }

        // the tile that contains the point, or -1
        public static int TilePointCollision(Vector3 point)
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i].ContainsPoint(point))
                {
                    return i;
                }
            }
            return -1;
        }

        // the current tile is tried first; the result only changes once the point has crossed
        // into another tile
        public static int TilePointCollision(Vector3 point, int currentTile)
        {
            Tile tile = getTile(currentTile);
            if (tile != null && tile.ContainsPoint(point))
            {
                return currentTile;
            }
            int newTile = TilePointCollision(point);
            if (newTile == -1)
            {
                return currentTile;
            }
            return newTile;
        }

        // the nearest tile where the ray meets the ground at the tile's height, or -1
        public static int mouseSelection(Ray ray)
        {
            int selected = -1;
            float nearest = float.MaxValue;
            for (int i = 0; i < tiles.Length; i++)
            {
                Plane ground = new Plane(Vector3.Up, -tiles[i].getPosition().Y);
                float? dist = ray.Intersects(ground);
                if (dist != null && dist.Value < nearest && tiles[i].ContainsPoint(ray.Position + ray.Direction * dist.Value))
                {
                    nearest = dist.Value;
                    selected = i;
                }
            }
            return selected;
        }

        public static void setTileCollisionFlag(int ID, TileCollisionStatus flag)
        {
            Tile tile = getTile(ID);
            if (tile != null)
            {
                tile.setCollisionType(flag);
            }
        }

        // sets the flag on the whole block a base covers (see getBlockIDs)
        public static void setTileCollionFlagBlock(int ID, TileCollisionStatus flag)
        {
            foreach (int blockID in getBlockIDs(ID))
            {
                tiles[blockID].setCollisionType(flag);
            }
        }

        public static TileCollisionStatus getTileCollisionFlag(int ID)
        {
            Tile tile = getTile(ID);
            if (tile == null)
            {
                return TileCollisionStatus.COLLIDING;
            }
            return tile.getCollisionType();
        }

        public static void setTileStatus(int ID, TileStatus status)
        {
            Tile tile = getTile(ID);
            if (tile != null)
            {
                tile.setStatus(status);
            }
        }

        // gathers the tiles that carry a display status, so Draw only walks those
        public static void Update()
        {
            statusTiles.Clear();
            for (int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i].getStatus() != TileStatus.NONE)
                {
                    statusTiles.Add(i);
                }
            }
        }

        // draws the tiles gathered by the last Update that have the given status
        public static void Draw(Matrix view, Matrix projection, TileStatus status)
        {
            foreach (int ID in statusTiles)
            {
                if (tiles[ID].getStatus() == status)
                {
                    DrawTile(ID, view, projection);
                }
            }
        }

        public static void DrawTile(int ID, Matrix view, Matrix projection)
        {
            if (!modelLoaded)
            {
                Tile.LoadModel(content);
                modelLoaded = true;
            }
            tiles[ID].Draw(view, projection);
        }

        /// <summary>
        /// A* over the eight neighbours of each tile, never entering a tile that is not
        /// NONCOLLIDING (the start tile, where the unit stands, excepted) and never cutting the
        /// corner of such a tile. The route is returned from the goal back to the start, both
        /// included; it is empty when there is none.
        /// </summary>
        public static IList<int> BuildPath_AStar(int startTile, int goalTile)
        {
            List<int> path = new List<int>();
            if (getTile(startTile) == null || !isFree(goalTile))
            {
                return path;
            }

            float[] cost = new float[tiles.Length];
            int[] cameFrom = new int[tiles.Length];
            bool[] closed = new bool[tiles.Length];
            for (int i = 0; i < tiles.Length; i++)
            {
                cost[i] = float.MaxValue;
                cameFrom[i] = -1;
            }
            PriorityQueue<int, float> open = new PriorityQueue<int, float>();
            cost[startTile] = 0;
            open.Enqueue(startTile, Distance(startTile, goalTile));

            while (open.Count > 0)
            {
                int current = open.Dequeue();
                if (current == goalTile)
                {
                    // walk back from the goal to the start
                    for (int ID = goalTile; ID != -1; ID = cameFrom[ID])
                    {
                        path.Add(ID);
                    }
                    return path;
                }
                if (closed[current])
                {
                    continue;
                }
                closed[current] = true;

                int row = current / columns;
                int column = current % columns;
                for (int dr = -1; dr <= 1; dr++)
                {
                    for (int dc = -1; dc <= 1; dc++)
                    {
                        int r = row + dr;
                        int c = column + dc;
                        if ((dr == 0 && dc == 0) || r < 0 || r >= rows || c < 0 || c >= columns)
                        {
                            continue;
                        }
                        int next = r * columns + c;
                        if (closed[next] || !isFree(next))
                        {
                            continue;
                        }
                        // a diagonal step needs both tiles beside it free
                        if (dr != 0 && dc != 0 && (!isFree(row * columns + c) || !isFree(r * columns + column)))
                        {
                            continue;
                        }
                        float newCost = cost[current] + Distance(current, next);
                        if (newCost < cost[next])
                        {
                            cost[next] = newCost;
                            cameFrom[next] = current;
                            open.Enqueue(next, newCost + Distance(next, goalTile));
                        }
                    }
                }
            }
            return path;
        }

        private static bool isFree(int ID)
        {
            return getTileCollisionFlag(ID) == TileCollisionStatus.NONCOLLIDING;
        }

        // a random free tile with an ID from lowID to highID, both included and kept on the grid,
        // or -1 when every tile there is taken
        public static int getRandomNonCollidingTile(int lowID, int highID)
        {
            List<int> free = new List<int>();
            for (int i = Math.Max(lowID, 0); i <= Math.Min(highID, tiles.Length - 1); i++)
            {
                if (isFree(i))
                {
                    free.Add(i);
                }
            }
            if (free.Count == 0)
            {
                return -1;
            }
            return free[GetRandomInt(0, free.Count)];
        }

        // a random int from min up to, not including, max
        public static int GetRandomInt(int min, int max)
        {
            return rand.Next(min, max);
        }
    }
}
