/*
 * Sways this object back and forth forever by tweening it to random local points near the origin,
 * with each tween's duration set by how far it has to travel.
 */
using UnityEngine;

public class TunnelMoleSwing : MonoBehaviour {

	// Use this for initialization
	void Start () {
        moveRandom();

    }

    // Update is called once per frame
    void Update () {
		
	}

    void moveRandom()
    {
        // The target lies within ±0.2 on local x and z, with y held at 0.
        Vector3 swingpos = new Vector3(Random.Range(-0.2f, 0.2f), 0, Random.Range(-0.2f, 0.2f));
        // The duration is four seconds per unit of distance, so the speed stays steady. For
        // example, a point 0.1 away gives a 0.4 s tween.
        float delay = Mathf.Abs(Vector3.Distance(transform.localPosition, swingpos)) * 4;
        // The "oncomplete" callback calls moveRandom again, so each finished tween starts the next
        // one.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", swingpos, "easeType", iTween.EaseType.easeInOutQuad, "time", delay, "islocal", true, "oncomplete", "moveRandom"));
    }
}
