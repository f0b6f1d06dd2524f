/*
 * Reads a vector back from its parenthesized, comma-separated text. Each number is parsed with the
 * invariant culture, so the result does not depend on the machine's locale.
 */
using System.Globalization;
using UnityEngine;

namespace Garralia.MazeGame.Maze.Utils
{
    public static class MZUtils
    {
        /// <summary>
        /// Reads Vector3.ToString() text, e.g. "(1.0, 2.0, 3.0)", back into a vector.
        /// </summary>
        public static Vector3 ParseVector3(string text)
        {
            // Any parts after the third are ignored, and fewer than three parts throw.
            string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            return new Vector3(
                float.Parse(parts[0], CultureInfo.InvariantCulture),
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture));
        }
    }
}
