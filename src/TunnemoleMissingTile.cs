using Garralia.MazeGame.Maze;
using UnityEngine;

/// <summary>
/// A gap in the tunnel; the piece that fits has its tile's wall type.
/// </summary>
public class TunnemoleMissingTile : MonoBehaviour
{
    public GameObject highlight;

    public MZTile.WallType wallType
    {
        get { return GetComponent<MZTile>().wallType; }
    }

    /// <summary>
    /// Marks this gap as the one whose pieces are offered now.
    /// </summary>
    public void Activate()
    {
        highlight.SetActive(true);
    }
}
