using Garralia.MazeGame.Maze;
using UnityEngine;

/// <summary>
/// A gap in the tunnel; the piece that fits has its tile's wall type.
/// </summary>
public class TunnemoleMissingTile : MonoBehaviour
{
    public GameObject highlight;
    public bool activated;

    public MZTile.WallType wallType
    {
        get { return GetComponent<MZTile>().wallType; }
    }

    /// <summary>
    /// Marks this gap as the one whose pieces are offered now.
    /// </summary>
    public void Activate()
    {
        activated = true;
        if (highlight != null)
            highlight.SetActive(true);
    }
}
