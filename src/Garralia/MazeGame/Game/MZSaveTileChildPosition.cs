/*
 * Saves this object's local position into the serialized dictionary under "pos". On loading, it
 * restores only the axes whose include flag is set and leaves the others at their current values.
 */
using Garralia.MazeGame.Maze;
using System.Collections.Generic;
using Garralia.MazeGame.Maze.Utils;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZSaveTileChildPosition : MZSerializableObject
    {
        public bool includePositionX = true;
        public bool includePositionY = true;
        public bool includePositionZ = true;

        public override Dictionary<string, object> Serialize()
        {
            // Keys from the base serializer are kept, and Dictionary.Add throws if "pos" is
            // already present.
            Dictionary<string, object> dict = base.Serialize();
            // Stored as Vector3.ToString text with round-trip figures and read back with
            // MZUtils.ParseVector3.
            dict.Add("pos", transform.localPosition.ToString("R"));
            return dict;
        }

        public override void Parse(Dictionary<string, object> dict)
        {
            base.Parse(dict);

            // A missing key leaves the position untouched. Example: saved (1,2,3) and current
            // (5,6,7) with Y excluded give (1,6,3).
            if (dict.ContainsKey("pos"))
            {
                Vector3 savedPosition = MZUtils.ParseVector3(dict["pos"].ToString());
                Vector3 originalPosition = transform.localPosition; 

                if (includePositionX)
                {
                    originalPosition.x = savedPosition.x;
                }

                if (includePositionY)
                {
                    originalPosition.y = savedPosition.y;
                }

                if (includePositionZ)
                {
                    originalPosition.z = savedPosition.z;
                }

                transform.localPosition = originalPosition;
            }
        }
    }
}
