using UnityEngine;

namespace Garralia.MazeGame.Maze
{
    /// <summary>
    /// Base for the algorithms MZMazeGenerator runs when no saved maze is loaded.
    /// </summary>
    public abstract class MZAlg : MonoBehaviour
    {
        public abstract MZMaze Run(int width, int height, System.Random random);
    }
}
