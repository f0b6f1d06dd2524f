/*
 * Runs one tunnel puzzle. Once the maze is built, a hidden walker follows the tunnel and records
 * waypoints and every "missing" tile in path order. Then, one round at a time, it spawns a column
 * of draggable candidate tiles for the next gap, only one of them correct. Each snap removes the
 * wrong candidates and starts the next round. After the last round, allPlaced lets the mole
 * finish. The mole's finished event then drives the ending music, and the end-game event fires
 * once the song stops.
 */
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.WindowedEditor;
using System.Collections.Generic;
using UnityEngine;

public class TunnelmoleGenerateDragTiles : MonoBehaviour
{
    /// <summary>
    /// Raised from playEndAnimation. TunnelmoleGameController uses it to reload the scene, and
    /// tunnelmoleTweenBackground uses it to reset its height.
    /// </summary>
    public static endGameDelegate onEndGame;
    public Transform anchorMenu;
    public GameObject dragabletile;
    public GameObject walker;
    public GameObject walkerSwing;
    public GameObject walkerParticle;
    public TrailRenderer trail;
    public SpriteAnimation moleHole;
    public List<TileData> tileData;
    private int tileCount;
    private Vector3 nextpoint;
    public int round;
    /// <summary>
    /// This static flag is set true only when spawn runs past the last tileData entry.
    /// TunnelmoleWalk checks it at a dead end to decide between finishing and waiting for a tile.
    /// </summary>
    public static bool allPlaced;
    /// <summary>
    /// Holds the side the walker came from ("north", "east", "south", "west" or "null"). Direction
    /// checks skip that side so the trace never steps back.
    /// </summary>
    string prev = "null";
    public List<Vector3> WayPoints = new List<Vector3>();
    /// <summary>
    /// Start replaces this array with ten slots, and spawn indexes it by candidate position.
    /// </summary>
    public GameObject[] spawnedTiles = new GameObject[4];
    int WalkerCount = 0;
    float stepTime;
    private int maxSpawnTiles = 4;
    /// <summary>
    /// Indexed by TunnelmoleGameController.level in Start, so it needs an entry for every level
    /// that can be chosen.
    /// </summary>
    public int[] maxSpawnTilesLevels;

    public SpriteAnimation tulpjes;
    public AudioClip[] tulpjesSongs;
    AudioSource audioController;

    private bool firstTimeLevelOne;
    /// <summary>
    /// A shuffled permutation of the tileData indices. It sets the vertical slot of each candidate
    /// in level 0, and it is built only once per scene load.
    /// </summary>
    private int[] levelOneOrder;

    /// <summary>
    /// The handlers are hooked up in Awake, so they are in place before the maze generator can
    /// raise its finished event.
    /// </summary>
    private void Awake()
    {
        MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
        TunnelmoleDragTile.onSnap += onSnap;
        TunnelmoleWalk.onFinished += onFinished;
    }
    // Use this for initialization
    void Start()
    {
        // Every piece of per-round state is reset here, because the scene reload from onEndGame is
        // how a new game starts.
        firstTimeLevelOne = true;
        print("RESET ALL VARIABLES");
        WayPoints = new List<Vector3>();
        spawnedTiles = new GameObject[10];
        tileCount = 0;
        prev = "null";
        round = 0;
        allPlaced = false;
        WalkerCount = 0;
        maxSpawnTiles = maxSpawnTilesLevels[TunnelmoleGameController.level];

    }

    void OnMazeGenerated()
    {
        // The trace starts at the maze's tunnel start, and nextpoint holds the position the walker
        // will move to next.
        nextpoint = MZLineEnd.tunnelStart.localPosition;
        walker.transform.localPosition = nextpoint;
        // The first waypoint is one unit below the walker's height.
        WayPoints.Add(new Vector3(walker.transform.localPosition.x, walker.transform.position.y - 1f, walker.transform.localPosition.z));
        // fillDragTile runs before spawn so that tileData is filled in before the first round
        // reads it.
        Invoke("fillDragTile", 0.05f);        
        Invoke("spawn", 0.5f);
    }

    void spawn()
    {
        // Once round has passed every recorded gap, there is nothing left to spawn, so the level
        // is marked complete.
        if (round == tileData.Count)
        {            
            allPlaced = true;
            return;
        }
        tileData[round].script.Activate();

        // Level 0 offers every remaining gap's real tile at once. Other levels offer maxSpawnTiles
        // candidates for the current gap only.
        if (TunnelmoleGameController.level == 0)
        {
            print("ROUND" + round);
            if (firstTimeLevelOne)
            {
                firstTimeLevelOne = false;
                //maak random order
                print(tileData.Count);
                levelOneOrder = new int[tileData.Count];
                for (int i = 0; i < tileData.Count; i++)
                {
                    levelOneOrder[i] = i;
                }
                // levelOneOrder is shuffled once on the first round only, so each tile keeps its
                // slot in every later round.
                RandomizeArray(levelOneOrder);
            }
            // The loop spawns one candidate for each gap from the current round to the last. All
            // of them snap to the current gap, and only index round is marked correct.
            for (int i=tileData.Count-1; i > (round-1); i--)
            {
                GameObject spawnTile = Instantiate(dragabletile);
                spawnTile.transform.parent = this.transform;
                Debug.Log("Anchor:" +anchorMenu + "pos:" + anchorMenu.position);
                // The x position is half a unit left of the menu anchor, in this object's local
                // space, and z is laid out by slot. For example, with 4 gaps and a slot value of
                // 3, z is 1.5 - 0 = 1.5.
                spawnTile.transform.localPosition = new Vector3(transform.InverseTransformPoint(anchorMenu.position).x - .5f, 0,1.5f - (tileData.Count -1 - levelOneOrder[i]));
                TunnelmoleDragTile dragTile = spawnTile.GetComponent<TunnelmoleDragTile>();
                dragTile.snappoint = tileData[round].pos;
                dragTile.destroysnap = tileData[round].script;
                dragTile.wallType = tileData[i].wallType;
                if (i == round)
                {
                    print("CORRECT:" + i);
                    dragTile.correct = true;
                }
                spawnedTiles[i] = spawnTile;
            }

        }
        else
        {
            // This picks which of the maxSpawnTiles slots holds the correct wall type.
            int correctpick = Random.Range(0, maxSpawnTiles);
            MZTile.WallType[] prevpicks = new MZTile.WallType[10];
            for (int i = 0; i < maxSpawnTiles; i++)
            {
                GameObject spawnTile = Instantiate(dragabletile);
                spawnTile.transform.parent = this.transform;
                spawnTile.transform.localPosition = new Vector3(transform.InverseTransformPoint(anchorMenu.position).x - .5f, 0, 1.5f - i);
                TunnelmoleDragTile dragTile = spawnTile.GetComponent<TunnelmoleDragTile>();
                dragTile.snappoint = tileData[round].pos;
                dragTile.destroysnap = tileData[round].script;

                if (i == correctpick)
                {

                    dragTile.wallType = tileData[round].wallType;
                    dragTile.correct = true;

                }
                else
                {
                    // A wrong candidate rerolls until it differs from the correct type and from
                    // the types stored in prevpicks for lower slots. Slots above 5 are not
                    // checked.
                    MZTile.WallType picked = GetRandomEnum();
                    if (i == 0)
                        while (picked == tileData[round].wallType)
                            picked = GetRandomEnum();
                    else if (i == 1)
                        while (picked == prevpicks[0] || picked == tileData[round].wallType)
                            picked = GetRandomEnum();
                    else if (i == 2)
                        while (picked == prevpicks[0] || picked == prevpicks[1] || picked == tileData[round].wallType)
                            picked = GetRandomEnum();
                    else if (i == 3)
                        while (picked == prevpicks[0] || picked == prevpicks[1] || picked == prevpicks[2] || picked == tileData[round].wallType)
                            picked = GetRandomEnum();
                    else if (i == 4)
                        while (picked == prevpicks[0] || picked == prevpicks[1] || picked == prevpicks[2] || picked == prevpicks[3] || picked == tileData[round].wallType)
                            picked = GetRandomEnum();
                    else if (i == 5)
                        while (picked == prevpicks[0] || picked == prevpicks[1] || picked == prevpicks[2] || picked == prevpicks[3] || picked == prevpicks[4] || picked == tileData[round].wallType)
                            picked = GetRandomEnum();

                    // Storing the pick in prevpicks lets later slots avoid it.
                    dragTile.wallType = picked;
                    prevpicks[i] = picked;
                }

                spawnedTiles[i] = spawnTile;


            }
        }
        // round moves forward only after candidates have been spawned, so the next snap targets
        // the following gap.
        round++;
    }

    void onSnap(Vector3 UNUSEDposition)
    {
        // Candidates marked correct are kept, including ones already placed in earlier rounds.
        // Only the wrong ones are destroyed before the next round spawns.
        for (int i = 0; i < spawnedTiles.Length; i++)
        {
            if (spawnedTiles[i] != null )
            {
                var dragTile = spawnedTiles[i].GetComponent<TunnelmoleDragTile>();
                if(!dragTile.correct)
                { 
                print("DESTROY");
                    Destroy(spawnedTiles[i]);
                }
            }
        }
        spawn();
    }

    private MZTile.WallType GetRandomEnum()
    {
        // The integer Random.Range excludes its upper bound, so ids 0 to 5 map to the six wall
        // types below.
        int id = Random.Range(0, 6);
        
        if (id == 0)
            return MZTile.WallType.BottomLeftCorner;
        else if (id == 1)
            return MZTile.WallType.BottomRightCorner;
        else if (id == 2)
            return MZTile.WallType.TopLeftCorner;
        else if (id == 3)
            return MZTile.WallType.TopRightCorner;
        else if (id == 4)
            return MZTile.WallType.HorizontalLine;
        else
            return MZTile.WallType.VerticalLine;

    }
    
    /// <summary>
    /// Traces the tunnel recursively, one cell per call, moving the walker along it. Each call
    /// records a waypoint and any "missing" tile it lands on. It stops at the first cell that has
    /// no unvisited neighbour.
    /// </summary>
    void fillDragTile()
    {
        WayPoints.Add(walker.transform.position);
        // Only the first collider found at the walker's position is checked for the "missing" tag.
        Collider[] cols = Physics.OverlapSphere(walker.transform.position, 0.1f);
        if (cols.Length != 0)
        {
            if (cols[0].tag == "missing")
            {

                tileData.Add(new TileData());
                // tileCount mirrors the number of tileData entries added here, so the newly added
                // entry can be addressed by that index.
                tileData[tileCount].filled = true;
                tileData[tileCount].pos = cols[0].transform.localPosition;
                tileData[tileCount].script = cols[0].GetComponent<TunnemoleMissingTile>();
                tileData[tileCount].wallType = tileData[tileCount].script.wallType;
                tileCount++;
            }
        }
        bool deadEnd = true;
        // The neighbours are tried in the order up, right, down, left, and the first hit wins.
        // prev is set to the side the walker arrived from.
        if (FindWaypoint(walker.transform.position + Vector3.up, 0.1f) && prev  != "north")
        {
            prev = "south";
            deadEnd = false;
        }
        else if (FindWaypoint(walker.transform.position + Vector3.right, 0.1f) && prev  != "east")
        {
            prev = "west";
            deadEnd = false;
        }
        else if (FindWaypoint(walker.transform.position + Vector3.down, 0.1f) && prev  != "south")
        {
            prev = "north";
            deadEnd = false;
        }
        else if (FindWaypoint(walker.transform.position + Vector3.left, 0.1f) && prev  != "west")
        {
            prev = "east";
            deadEnd = false;
        }

        if (!deadEnd)
        {
            // FindWaypoint has already stored the chosen neighbour's position in nextpoint.
            walker.transform.localPosition = nextpoint;
            fillDragTile();
        }
        else
        {
            // At the dead end, one last waypoint is added one unit above the final one.
            WayPoints.Add(new Vector3(WayPoints[WayPoints.Count - 1].x, WayPoints[WayPoints.Count-1].y + 1f, WayPoints[WayPoints.Count-1].z));
        }
    }

    /// <summary>
    /// Returns whether any collider lies within radius of center, and stores the first one's local
    /// position in nextpoint as a side effect.
    /// </summary>
    bool FindWaypoint(Vector3 center, float radius)
    {
        Collider[] cols = Physics.OverlapSphere(center, radius);
        if (cols.Length != 0 )
        {
            
            nextpoint = cols[0].transform.localPosition;
            return true;
        }
        return false;

    }

    void onFinished()
    {
        // This shortens each WalkerSteps step to 0.2 s.
        stepTime = .2f;
        moleHole.playWithKey("out", false, false, 0.6f);
        tulpjes.playWithKey("swing", true);

        GetComponent<AudioSource>().clip = tulpjesSongs[Random.Range(0, tulpjesSongs.Length)];
        GetComponent<AudioSource>().Play();
        // The object tagged "audioController" is stopped while the song plays, and
        // playEndAnimation restarts it.
        audioController = GameObject.FindWithTag("audioController").GetComponent<AudioSource>();
        audioController.Stop();
        // After a one-second delay, this lowers the object by 3.2 units over two seconds, matching
        // the move in tunnelmoleTweenBackground.
        iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y - 3.2f, "easeType", iTween.EaseType.easeInOutQuad, "time", 2f, "islocal", true, "delay", 1f));
        // checkAudioEnding checks every half second and calls playEndAnimation once the chosen
        // song has stopped.
        Invoke("checkAudioEnding", 0.5f);
    }

    void checkAudioEnding()
    {
        if (!GetComponent<AudioSource>().isPlaying)
            playEndAnimation();
        else
            Invoke("checkAudioEnding", 0.5f);
    }

    void WalkerSteps()
    { 
        // Moves the walker through WayPoints one per call and schedules the next call. Emission
        // stops once every waypoint has been used.
        if (WalkerCount != WayPoints.Count)
        {
        // Each step takes stepTime, so the next step is scheduled after exactly that long.
        iTween.MoveTo(walker, iTween.Hash("position", WayPoints[WalkerCount], "easeType", iTween.EaseType.linear, "time", stepTime));
        WalkerCount++;
        Invoke("WalkerSteps", stepTime);
        }
        else
        {
            walkerParticle.GetComponent<ParticleSystem>().enableEmission = false;
        }
    }
    public delegate void endGameDelegate();
    void playEndAnimation()
    {
        // This restarts the background audio that onFinished stopped.
        audioController.Play();
        if (onEndGame != null)
            onEndGame();
        Destroy(walker);
    }
    private void OnDestroy()
    {
        MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
        TunnelmoleDragTile.onSnap -= onSnap;
        TunnelmoleWalk.onFinished -= onFinished;
    }

    void RandomizeArray(int[] arr)
    {
        for(int i=arr.Length-1;i>0;i--)
        {
            // Works from the last index down to 1 and swaps each element with one at a random
            // lower index, because the integer Random.Range excludes i.
            int rnd = Random.Range(0, i);
            int temp = arr[i];
            arr[i] = arr[rnd];
            arr[rnd] = temp;
        }
    }

    /// <summary>
    /// One gap in the tunnel: its local position, the wall type it needs and its
    /// TunnemoleMissingTile component.
    /// </summary>
    [System.Serializable]
    public class TileData
    {
        public bool filled;
        public Vector3 pos;
        public MZTile.WallType wallType;
        public TunnemoleMissingTile script;
    }
}
