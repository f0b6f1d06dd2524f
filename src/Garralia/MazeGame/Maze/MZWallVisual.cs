/*
 * Base for components that refresh a wall's appearance through UpdateVisual.
 */
using UnityEngine;

namespace Garralia.MazeGame.Maze
{
    public abstract class MZWallVisual : MonoBehaviour
    {
        public abstract void UpdateVisual();
    }
}
