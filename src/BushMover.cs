/*
 * Moves randomly chosen plant sprites along a chain of waypoints as scrolling scenery. A bush is
 * spawned at a waypoint with a goal index one past it. Each frame it is stepped by lerping between
 * the previous and goal waypoints, and it is queued for removal once its goal runs past the last
 * waypoint. A per-bush random offset is stripped before each step and re-added after it, so the
 * path math works on the unoffset position. Sprite picks avoid the three most recent indices on
 * this side and on the linked otherSide mover, and sorting orders are rebuilt after every spawn
 * and removal pass.
 */
using System.Collections.Generic;
using UnityEngine;


public class BushMover : MonoBehaviour
{
    public Sprite[] bushSprites;
    public Transform[] waypoints;
    public bool flip;
    public int spriteOrderLayer;
    public Vector3 maxOffset;
    public float minDistance;
    public float maxDistance;

    float timeTillNextSpawn;

    List<GameObject> bushes = new List<GameObject>();
    List<GameObject> toBeRemoved = new List<GameObject>();

    public BushMover otherSide;

    /// <summary>
    /// Newest first. The spawn loop rerolls until its index differs from all three here and the
    /// three on otherSide, then shifts them down.
    /// </summary>
    public int lastRandomBush1 = 0;
    public int lastRandomBush2 = 1;
    public int lastRandomBush3 = 2;

	// Use this for initialization
	void Start ()
    {
        if(waypoints.Length == 0)
            Debug.LogError("No waypoints assigned to BushMover on " + this.gameObject.name);
        UISelectPlayer.onSelectPlayer += PreSpawnForest;
    }

    void PreSpawnForest(int _level)
    {
        // Spawns one bush every third waypoint, from the second-to-last back toward the start, so
        // the path is already populated when play begins. A value of -1 falls through to the
        // timer-based spawn instead. Example: 8 waypoints gives 6, 3, 0, then -1.
        for (int i = waypoints.Length - 2; i >= -1; i -= 3)
        {
            bushSpawnManager(i);
        }
        // Advances only the most recently spawned bush, by 500 frame steps.
        for (int i = 0; i < 500; i++)
        {
            moveBush(bushes[bushes.Count - 1]);
        }
        bushSpawnManager(0);
        for (int i = 0; i < 150; i++)
        {
            moveBush(bushes[bushes.Count - 1]);
        }
        timeTillNextSpawn = 0;
    }

    // Update is called once per frame
    void Update ()
    {
        // Bushes keep moving in the end state, but no new ones spawn. Removal runs after movement,
        // so bushes that passed the last waypoint this frame are cleared in the same frame.
        if(GameController.rungameState != GameState.setup && GameController.rungameState != GameState.endAnimation)
        {
            foreach (GameObject bush in bushes)
            {
                moveBush(bush);
            }

            if (GameController.rungameState != GameState.end)
            {
                bushSpawnManager();
            }
            removeBushes();
        }
	}

    void bushSpawnManager(int waypointNumber = -1)
    {
        // The timer counts down on every call, including forced spawns, and SpawnBush resets it to
        // a random value between minDistance and maxDistance.
        timeTillNextSpawn -= Time.deltaTime * GameController.gameSpeed ;
        if (waypointNumber == -1)
        {
            if (timeTillNextSpawn <= 0)
            {
                SpawnBush();
            }
        }
        else
        {
            SpawnBush(waypointNumber);
        }
    }

    void SpawnBush()
    {
        SpawnBush(0);
    }

    void SpawnBush(int waypointNumber)
    {
        GameObject go = new GameObject("Flora");

        go.transform.parent = transform;
        go.AddComponent<SpriteRenderer>();
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        int randomNumber = Random.Range(0, bushSprites.Length);
        // Rerolls until the pick differs from all six remembered indices. With the field defaults
        // on both sides, the first pick is always 3 or higher.
        while (randomNumber == lastRandomBush1 || randomNumber == lastRandomBush2 || randomNumber == lastRandomBush3 ||
               randomNumber == otherSide.lastRandomBush1 || randomNumber == otherSide.lastRandomBush2 || randomNumber == otherSide.lastRandomBush3)
        {
            randomNumber = Random.Range(0, bushSprites.Length);
        }

        lastRandomBush3 = lastRandomBush2;
        lastRandomBush2 = lastRandomBush1;
        lastRandomBush1 = randomNumber;

        sr.sprite = bushSprites[randomNumber];
        BushDataHolder bdh = go.AddComponent<BushDataHolder>();
        // The bush starts at waypointNumber and heads for the next waypoint.
        bdh.goal = waypointNumber + 1;
        go.transform.position = waypoints[waypointNumber].position;
        timeTillNextSpawn = Random.Range(minDistance, maxDistance);
        if (flip)
        {
            go.transform.eulerAngles = new Vector3(0, 180, 0);
        }

        // The offset is kept on the data holder because moveBush subtracts and re-adds it around
        // each step.
        go.GetComponent<BushDataHolder>().offSet = randomOffset(-maxOffset, maxOffset);

        go.transform.position = go.transform.position + go.GetComponent<BushDataHolder>().offSet;

        bushes.Add(go);
        reOrderLayers();
    }

    void moveBush(GameObject bush)
    {
        BushDataHolder bdh = bush.GetComponent<BushDataHolder>();
        // Strip the offset so the lerp and the distance test work on the path itself.
        bush.transform.position -= bdh.offSet;
        
        Transform goal = waypoints[bdh.goal];
        Vector3 oldPosition = bush.transform.position;
        bush.transform.position = CalculatePosition(bush, bdh);

        float currentDistance = Vector3.Distance(bush.transform.position, oldPosition);
        // If the goal is no farther than the step just taken, the bush counts as arrived and
        // switches to the next segment.
        if (Vector3.Distance(goal.position, bush.transform.position) <= currentDistance)
        {
            setGoal(bush, bdh);
        }

        bush.transform.position += bdh.offSet;
    }

    void setGoal(GameObject bush, BushDataHolder data)
    {
        data.goal++;
        if (data.goal >= waypoints.Length)
        {
            toBeRemoved.Add(bush);
        }
        // Subtracts one segment's worth of progress and carries any excess into the next segment.
        // Vector3.Lerp clamps t to 0..1, so a small negative remainder holds the bush at that
        // segment's start until it climbs above 0.
        data.timePassed--;
    }

    void reOrderLayers()
    {
        // The oldest bush, first in the list, gets the highest order, and the newest gets
        // spriteOrderLayer. Example: base 10 with 3 bushes gives 12, 11, 10.
        int layer = spriteOrderLayer + bushes.Count - 1;
        foreach (GameObject bush in bushes)
        {
            bush.GetComponent<SpriteRenderer>().sortingOrder = layer;
            layer--;
        }
    }

    Vector3 randomOffset(Vector3 min, Vector3 max)
    {
        float x = Random.Range(min.x, max.x);
        float y = Random.Range(min.y, max.y);
        float z = Random.Range(min.z, max.z);

        return new Vector3(x, y, z);
    }

    float waypathLength()
    {
        float length = 0;
        // Sums the straight segment lengths of the waypoint chain.
        for (int i = 0; i < waypoints.Length - 1; i++)
        {
            length += Vector3.Distance(waypoints[i].position, waypoints[i + 1].position);
        }

        return length;
    }

    Vector3 CalculatePosition(GameObject bush, BushDataHolder data)
    {
        // We want to move towards our goal
        Vector3 start = waypoints[data.goal - 1].position;
        Vector3 end = waypoints[data.goal].position;

        // Dividing by the segment length makes world speed independent of segment length, at about
        // gameSpeed × 1.825 units per second. Example: a 10-unit segment, deltaTime 0.02 and
        // gameSpeed 1 add 0.00365 progress, which moves the bush 0.0365 units.
        float gainedProgress = (Time.deltaTime / Vector3.Distance(start, end));

        if (data.goal - 1 < 0)
        {
            Debug.LogWarning("The starting waypoint is 0, shouldn't happen!");
            Debug.Break();
        }

        // The position uses the progress from before this frame's increment.
        Vector3 newPosition = Vector3.Lerp(start, end, data.timePassed);
        data.timePassed += gainedProgress * (GameController.gameSpeed * 1.825f);
        return newPosition;
    }

    void removeBushes()
    {
        // Drains the queue, taking each bush out of the live list before destroying it so later
        // frames stop moving it.
        while(toBeRemoved.Count > 0)
        {
            bushes.Remove(toBeRemoved[0]);
            Destroy(toBeRemoved[0]);
            toBeRemoved.Remove(toBeRemoved[0]);
        }
        reOrderLayers();
    }


    void OnReset()
    {
        // Queues every bush and clears them all in one removal pass.
        foreach(GameObject go in bushes)
        {
            toBeRemoved.Add(go);
        }
        removeBushes();

    }

    void OnDestroy()
    {
        UISelectPlayer.onSelectPlayer -= PreSpawnForest;
    }
}
