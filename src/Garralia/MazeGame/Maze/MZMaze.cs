namespace Garralia.MazeGame.Maze
{
    /// <summary>
    /// A grid made by an algorithm or read from a saved maze, indexed [x, y] with row 0 at the top.
    /// A cell of 0 holds no tile; n > 0 holds a tile of kind n (tilePrefabs[n - 1]).
    /// </summary>
    public class MZMaze
    {
        public int[,] cells;
        public int width;
        public int height;

        public MZMaze(int[,] maze, int width, int height)
        {
            this.cells = maze;
            this.width = width;
            this.height = height;
        }
    }
}
