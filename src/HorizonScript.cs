/*
 * Moves this object from the first waypoint to the second as elapsed running seconds go from 0 to
 * the level's length.
 */
using UnityEngine;

public class HorizonScript : MonoBehaviour {
	
	public Transform[] waypoints = new Transform[2];

	// Update is called once per frame
	void Update () {
		if (GameController.currentdistanceMeters != 0) {
			transform.position = Vector3.Lerp(waypoints[0].position, waypoints[1].position, ConvertRange(GameController.currentdistanceMeters));
		}
	}
	
	float ConvertRange (float f) {
		return f * 1/GameController.lengthSeconds[GameController.level];
	}
}
