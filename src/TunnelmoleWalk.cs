/*
 * Walks the mole along the tunnel cell by cell. It tweens to each neighbouring path cell in turn
 * and stops at any "missing" gap. There it turns toward the gap, plays its angry animation and
 * waits for a tile to snap nearby. When it reaches a dead end after all gaps are filled, it raises
 * onFinished, moves into the tunnel end, shrinks and destroys itself.
 */
using UnityEngine;
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.WindowedEditor;

public class TunnelmoleWalk : MonoBehaviour {
    public delegate void finishedDelegate();
    public static finishedDelegate onFinished;
    public SpriteAnimation spriteAnimation;
    string prev = "null";
    private Vector3 nextpoint;
    public AudioClip hitHeadSFX;
    public AudioClip endMoleSFX;
    public ParticleSystem dirtParticle;
	// Use this for initialization
	void Awake ()
    {
        MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
        TunnelmoleDragTile.onSnap += onSnap;
        // The walk animation starts in Awake, before the maze exists.
        spriteAnimation.playWithKey("walk", true);
    }

    void OnMazeGenerated()
    {
        // The mole starts one unit back on z from the tunnel start and begins walking one second
        // later.
        nextpoint = MZLineEnd.tunnelStart.localPosition - new Vector3 (0,0,1);
        this.transform.localPosition = nextpoint;
        transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        Invoke("startwalking", 1f);
    }

    void startwalking()
    {
        bool deadEnd = true;
        float rot = 0;
        dirtParticle.emissionRate = 5;
        if(!GetComponent<AudioSource>().isPlaying)
        GetComponent<AudioSource>().Play();
        // Neighbours are tried in the order up, right, down, left, and the first hit wins. prev is
        // set to the side the mole arrived from so it never turns back. The y rotation follows the
        // direction of movement.
        if ( FindWaypoint(transform.position + Vector3.up, .1f) && prev != "north")
        {
            transform.localScale = new Vector3(.7f, .7f, .7f);
            rot = 0;
            prev = "south";
            deadEnd = false;
        }
        else if (FindWaypoint(transform.position + Vector3.right, .1f) && prev != "east")
        {
            transform.localScale = new Vector3(.7f, .7f, .7f);
            rot = 90;
            prev = "west";
            deadEnd = false;
        }
        else if (FindWaypoint(transform.position + Vector3.down, .1f) && prev != "south")
        {
            transform.localScale = new Vector3(.7f, .7f, .7f);
            rot = 180;
            prev = "north";
            deadEnd = false;
        }
        else if(FindWaypoint(transform.position + Vector3.left, .1f) && prev != "west")
        {
            // A negative x scale mirrors the sprite for leftward movement.
            transform.localScale = new Vector3(-.7f, .7f, .7f);
            rot = -90;
            prev = "east";
            deadEnd = false;
        }
        if(!deadEnd)
        {
            iTween.RotateTo(this.gameObject, iTween.Hash("y", rot, "easeType", iTween.EaseType.linear, "time", .3f, "islocal", true));
            // Each step takes one second, and its oncomplete calls startwalking again, so the walk
            // continues until a dead end.
            iTween.MoveTo(this.gameObject, iTween.Hash("position", nextpoint, "easeType", iTween.EaseType.linear, "time", 1f, "oncomplete", "startwalking", "islocal", true));
        }
        else
        {
            dirtParticle.emissionRate = 0;
            // A dead end is either the tunnel's end, once every round is placed, or a gap still
            // waiting for its tile.
            if (TunnelmoleGenerateDragTiles.allPlaced)
            {
                print("this is the end");

                if (onFinished != null)
                    onFinished();
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().PlayOneShot(endMoleSFX);
                this.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                // The mole slides toward the tunnel end while a one-second shrink to 0.2 scale
                // runs, and destroySelf runs when the shrink completes.
                iTween.MoveTo(this.gameObject, iTween.Hash("position", MZLineEnd.tunnelEnd.localPosition + new Vector3(0,0,.7f), "easeType", iTween.EaseType.linear, "time", .7f, "islocal", true));
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(.2f, .2f, .2f), "easeType", iTween.EaseType.linear, "time", 1f, "oncomplete", "destroySelf"));
            }
            else
            {
                GetComponent<AudioSource>().Pause();
                GetComponent<AudioSource>().PlayOneShot(hitHeadSFX);
                spriteAnimation.Stop();
                spriteAnimation.playWithKey("angry", true);
                print("herhaling?");
                // The same direction order is used here, but FindDirection only matches a
                // "missing" tile, so the mole turns to face the gap. If no gap is found, rot keeps
                // its value of 0.
                if (FindDirection(transform.position + Vector3.up, .1f) && prev != "north")
                {
                    rot = 0;
                }
                else if (FindDirection(transform.position + Vector3.right, .1f) && prev != "east")
                {
                    rot = 90;
                }
                else if (FindDirection(transform.position + Vector3.down, .1f) && prev != "south")
                {
                    rot = 180;
                }
                else if (FindDirection(transform.position + Vector3.left, .1f) && prev != "west")
                {
                    rot = -90;
                }
                print(rot);
                iTween.RotateTo(this.gameObject, iTween.Hash("y", rot, "easeType", iTween.EaseType.linear, "time", .3f, "islocal", true));
            }
        }
    }

    void destroySelf()
    {
        Destroy(this.gameObject);
    }

    void onSnap(Vector3 position)
    {
       
        // Only a snap within 1.1 units of the mole restarts its walk, so a snap at any other gap
        // leaves the mole waiting.
        if (Vector3.Distance(transform.localPosition, position) <= 1.1f)
        {
            Invoke("startwalking", 1f);
            spriteAnimation.playWithKey("walk", true); }
    
    }
    /// <summary>
    /// Treats a "missing" collider as a wall, so a gap stops the walk. Any other collider becomes
    /// the next point.
    /// </summary>
    bool FindWaypoint(Vector3 center, float radius)
    {
        Collider[] cols = Physics.OverlapSphere(center,radius);
        if (cols.Length != 0)
        {
            if (cols[0].tag == "missing")
            {
                return false;
            }
            nextpoint = cols[0].transform.localPosition;
            return true;
        }
        return false;

    }
    
    /// <summary>
    /// The opposite check to FindWaypoint: it is true only when the first collider found is a
    /// "missing" gap.
    /// </summary>
    bool FindDirection(Vector3 center, float radius)
    {
        Collider[] cols = Physics.OverlapSphere(center, radius);
        if (cols.Length != 0)
        {
            if (cols[0].tag == "missing")
            {
                return true;
            }
        }
        return false;
    }
    

    private void OnDestroy()
    {
        MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
        TunnelmoleDragTile.onSnap -= onSnap;
    }
}
