namespace Garralia.MazeGame.Editor
{
    public static class MZMazeEditor
    {
        /// <summary>
        /// True only while the maze is being edited; false while the game runs.
        /// </summary>
        public static bool EditorEnabled = false;
    }
}
