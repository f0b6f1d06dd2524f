/*
 * Starts a tunnel level when a level is chosen, clears running mazes when the "level" menu item is
 * pressed, and reloads the scene when the game ends. The chosen level is kept in a static field so
 * other components can read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TunnelmoleGameController : MonoBehaviour {
    public GameObject TMMazePrefab;
    public GameObject TMMazeInstanceParent;

    /// <summary>
    /// Because this field is static, it keeps its value across the scene reload in onEndGame.
    /// TunnelmoleGenerateDragTiles.Start reads it to pick its tile count.
    /// </summary>
    public static int level = 1;
    public Transform anchorMenu;
    // Use this for initialization
    void Start () {
        TunnelmoleGenerateDragTiles.onEndGame += onEndGame;
        UISelectLevel.onSelectLevel += startLevel;
        UIMenuItem.onPressMenuItem += onSelectLevel;
    }
    private void startLevel(int _level)
    {
        // The level is stored before the maze is instantiated. The new maze's Start then reads the
        // level that was just chosen.
        level = _level;
        createGame();
    }
	
    private void createGame()
    {
        print(level);
        if (TMMazePrefab)
        {
            GameObject TMMazeInstance = Instantiate(TMMazePrefab);
            TMMazeInstance.GetComponent<TunnelmoleGenerateDragTiles>().anchorMenu = anchorMenu;
            // The loader's resource folder is built from the level number. For example, level 2
            // gives "tunnels/level2".
            TMMazeInstance.GetComponent<Garralia.MazeGame.Maze.MZMazeLoader>().resourcesFolder = "tunnels/level" + level;
            TMMazeInstance.transform.parent = TMMazeInstanceParent.transform;
        }
    }

    private void onSelectLevel(string _item, bool _doubleClick)
    {
        if (_item == "level")
        {
            // The children are first collected into a list and only then destroyed.
            List<GameObject> levels = new List<GameObject>();
            foreach (Transform child in TMMazeInstanceParent.transform)
            {
                levels.Add(child.gameObject);
            }
            foreach (GameObject child in levels)
            {
                Destroy(child);
            }
        }
    }

    void onEndGame()
    {
        // Reloading the active scene restarts every component. This reruns the per-level resets in
        // TunnelmoleGenerateDragTiles.Start.
        Application.LoadLevel(Application.loadedLevel);
    }

	// Update is called once per frame
	void Update () {
		
	}
    private void OnDestroy()
    {
        TunnelmoleGenerateDragTiles.onEndGame -= onEndGame;
        UISelectLevel.onSelectLevel -= startLevel;
        UIMenuItem.onPressMenuItem -= onSelectLevel;
    }
}
