/*
 * Once the maze has been generated, moves the tunnel start and end objects to the maze's start and
 * end points, using fixed offsets, and tilts both by 90 degrees on x.
 */
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.WindowedEditor;
using UnityEngine;

public class TunnelmoleStartEnd : MonoBehaviour {

    public GameObject tunnelStartObj;
    public GameObject tunnelEndObj;
    private void Awake()
    {
        MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
    }

    void OnMazeGenerated()
    {

        // The start object sits 1.5 units back on z from the tunnel start.
        tunnelStartObj.transform.localPosition = MZLineEnd.tunnelStart.localPosition - new Vector3(0, 0, 1.5f);
        tunnelStartObj.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        // The end object is raised one unit on y and pushed 1.1 units on z from the tunnel end.
        tunnelEndObj.transform.localPosition = MZLineEnd.tunnelEnd.localPosition  + new Vector3(0,1,1.1f);
        tunnelEndObj.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
    }

    private void OnDestroy()
    {
        MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
    }
}
