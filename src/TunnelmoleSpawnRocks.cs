/*
 * On start, scatters numberOfRocks rock instances at random x and y inside a box the size of the
 * safezone collider's bounds, then parents them to this object.
 */
using UnityEngine;

public class TunnelmoleSpawnRocks : MonoBehaviour {
    public GameObject rockPrefab;
    public Collider safezone;
    public int numberOfRocks;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < numberOfRocks; i++)
        {
            // The range uses only the bounds size, so it is centred on the world origin. A
            // safezone 4 units wide gives x between -2 and 2. z is fixed at 1.
            GameObject rock = Instantiate(rockPrefab, new Vector3(Random.Range(-safezone.bounds.size.x / 2, safezone.bounds.size.x / 2), Random.Range(-safezone.bounds.size.y / 2, safezone.bounds.size.y / 2), 1), Quaternion.Euler(Vector3.zero));
            rock.transform.parent = this.transform;
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
