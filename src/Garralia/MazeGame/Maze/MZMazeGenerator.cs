using UnityEngine;
using Garralia.MazeGame.Maze.WindowedEditor;

namespace Garralia.MazeGame.Maze
{
    /// <summary>
    /// Builds a maze's tiles under this transform. Without an MZMazeLoader on this object it runs
    /// its MZAlg in Start; with one, the loader hands it a saved maze through Build.
    /// </summary>
    public class MZMazeGenerator : MonoBehaviour
    {
#region Fields
        public static event System.Action MazeGenerationFinished;

        /// <summary>
        /// Tile kind n is built from tilePrefabs[n - 1].
        /// </summary>
        public GameObject[] tilePrefabs;
        public int width = 10;
        public int height = 10;

        /// <summary>
        /// The built tiles, indexed [x, y] like the maze; null where a cell is 0.
        /// </summary>
        public GameObject[,] tiles { get; private set; }
#endregion

#region Methods
        private void Start()
        {
            if (GetComponent<MZMazeLoader>() == null)
            {
                Build(GetComponent<MZAlg>().Run(width, height, new System.Random()));
            }
        }

        /// <summary>
        /// Cell (x, y) becomes a tile at local (x, 0, height - 1 - y), so row 0 is the top and
        /// "up" in the grid is local +z. beforeFinished runs after the tiles are set up and before
        /// MazeGenerationFinished is raised.
        /// </summary>
        public void Build(MZMaze maze, System.Action beforeFinished = null)
        {
            width = maze.width;
            height = maze.height;
            tiles = new GameObject[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int kind = maze.cells[x, y];
                    if (kind <= 0)
                    {
                        continue;
                    }

                    GameObject prefab = tilePrefabs[kind - 1];
                    GameObject tile = Instantiate(prefab);
                    tile.name = "Tile_" + x + "_" + y;
                    tile.transform.parent = transform;
                    tile.transform.localPosition = new Vector3(x, 0, height - 1 - y);
                    tile.transform.localRotation = Quaternion.identity;

                    MZTile mzTile = tile.GetComponent<MZTile>();
                    mzTile.wall = true;
                    mzTile.tileName = prefab.name;

                    tiles[x, y] = tile;
                }
            }

            SetLineEnds(maze);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (tiles[x, y] != null)
                    {
                        tiles[x, y].GetComponent<MZTile>().wallType = GetWallType(maze, x, y);
                    }
                }
            }

            foreach (MZWallVisual visual in GetComponentsInChildren<MZWallVisual>())
            {
                visual.UpdateVisual();
            }

            if (beforeFinished != null) { beforeFinished(); }

            if (MazeGenerationFinished != null) { MazeGenerationFinished(); }
        }

        /// <summary>
        /// The ends are the path cells with at most one neighbour; the start is the lowest one
        /// (largest y), the end the highest. A single cell is both.
        /// </summary>
        private void SetLineEnds(MZMaze maze)
        {
            MZLineEnd.tunnelStart = null;
            MZLineEnd.tunnelEnd = null;
            int startY = -1;
            int endY = int.MaxValue;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (tiles[x, y] == null || CountNeighbours(maze, x, y) > 1)
                    {
                        continue;
                    }
                    // Strict for the start and not for the end, so two ends on one row differ.
                    if (y > startY)
                    {
                        startY = y;
                        MZLineEnd.tunnelStart = tiles[x, y].transform;
                    }
                    if (y <= endY)
                    {
                        endY = y;
                        MZLineEnd.tunnelEnd = tiles[x, y].transform;
                    }
                }
            }
        }

        private MZTile.WallType GetWallType(MZMaze maze, int x, int y)
        {
            bool up = IsPath(maze, x, y - 1);
            bool down = IsPath(maze, x, y + 1);
            bool left = IsPath(maze, x - 1, y);
            bool right = IsPath(maze, x + 1, y);

            // The line's start opens to the bottom edge and its end to the top edge.
            if (CountNeighbours(maze, x, y) <= 1)
            {
                Transform tile = tiles[x, y].transform;
                if (tile == MZLineEnd.tunnelStart) { down = true; }
                if (tile == MZLineEnd.tunnelEnd) { up = true; }
            }

            return GetWallType(up, down, left, right);
        }

        /// <summary>
        /// The shape whose two openings are set; up is the row above (y - 1).
        /// </summary>
        public static MZTile.WallType GetWallType(bool up, bool down, bool left, bool right)
        {
            if (up && down) { return MZTile.WallType.VerticalLine; }
            if (left && right) { return MZTile.WallType.HorizontalLine; }
            if (down && left) { return MZTile.WallType.BottomLeftCorner; }
            if (down && right) { return MZTile.WallType.BottomRightCorner; }
            if (up && left) { return MZTile.WallType.TopLeftCorner; }
            if (up && right) { return MZTile.WallType.TopRightCorner; }
            // A lone opening reads as a line along it.
            return (left || right) ? MZTile.WallType.HorizontalLine : MZTile.WallType.VerticalLine;
        }

        private int CountNeighbours(MZMaze maze, int x, int y)
        {
            int count = 0;
            if (IsPath(maze, x, y - 1)) { count++; }
            if (IsPath(maze, x, y + 1)) { count++; }
            if (IsPath(maze, x - 1, y)) { count++; }
            if (IsPath(maze, x + 1, y)) { count++; }
            return count;
        }

        private bool IsPath(MZMaze maze, int x, int y)
        {
            return x >= 0 && y >= 0 && x < maze.width && y < maze.height && maze.cells[x, y] > 0;
        }
#endregion
    }
}
