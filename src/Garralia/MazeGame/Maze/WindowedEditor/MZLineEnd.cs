using UnityEngine;

namespace Garralia.MazeGame.Maze.WindowedEditor
{
    /// <summary>
    /// The tiles at the two ends of the last line built; the start is the end on the bottom row.
    /// </summary>
    public static class MZLineEnd
    {
        public static Transform tunnelStart;
        public static Transform tunnelEnd;
    }
}
