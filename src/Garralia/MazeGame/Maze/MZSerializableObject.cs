using System.Collections.Generic;
using UnityEngine;

namespace Garralia.MazeGame.Maze
{
    /// <summary>
    /// A tile component whose settings are saved with the maze, as an entry of its "objects" list.
    /// </summary>
    public class MZSerializableObject : MonoBehaviour
    {
        public virtual Dictionary<string, object> Serialize()
        {
            var dict = new Dictionary<string, object>();
            dict.Add("type", GetType().Name);
            return dict;
        }

        public virtual void Parse(Dictionary<string, object> dict)
        {
        }
    }
}
