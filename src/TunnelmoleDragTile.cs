using Garralia.MazeGame.Maze;
using UnityEngine;

/// <summary>
/// A tunnel piece the child drags; the correct one dropped near its gap takes the gap's place.
/// </summary>
public class TunnelmoleDragTile : MonoBehaviour
{
    public delegate void snapDelegate(Vector3 snappoint);
    public static snapDelegate onSnap;
    public Vector3 snappoint;
    public TunnemoleMissingTile destroysnap;
    public MZTile.WallType wallType;
    public bool correct;

    // Dropped within this many units of the snap point, in local space, the piece snaps.
    const float snapDistance = 0.75f;
    bool draggable = true;
    bool dragging;
    Vector3 pressPosition;

    void Start()
    {
        GetComponent<MZTile>().wallType = wallType;
        foreach (MZWallVisual visual in GetComponents<MZWallVisual>())
            visual.UpdateVisual();
    }

    void Update()
    {
        if (dragging)
            followPointer();
    }

    /// <summary>
    /// Moves the piece under the pointer, keeping its distance from the camera.
    /// </summary>
    void followPointer()
    {
        Vector3 screen = Input.mousePosition;
        screen.z = Camera.main.WorldToScreenPoint(transform.position).z;
        transform.position = Camera.main.ScreenToWorldPoint(screen);
    }

    void OnPress(bool state)
    {
        if (!draggable)
            return;
        if (state)
        {
            pressPosition = transform.localPosition;
            dragging = true;
        }
        else
        {
            dragging = false;
            followPointer();
            if (correct && Vector3.Distance(transform.localPosition, snappoint) <= snapDistance)
            {
                transform.localPosition = snappoint;
                Destroy(destroysnap.gameObject);
                draggable = false;
                if (onSnap != null)
                    onSnap(snappoint);
            }
            else
            {
                transform.localPosition = pressPosition;
            }
        }
    }
}
