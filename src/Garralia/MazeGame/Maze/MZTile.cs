using UnityEngine;

namespace Garralia.MazeGame.Maze
{
    public class MZTile : MonoBehaviour
    {
        /// <summary>
        /// The two sides a path tile opens to; the order is the order of the atlas index table.
        /// </summary>
        public enum WallType
        {
            BottomLeftCorner,
            BottomRightCorner,
            TopLeftCorner,
            TopRightCorner,
            HorizontalLine,
            VerticalLine
        }

        public bool wall;
        public string tileName;
        public WallType wallType;
    }
}
