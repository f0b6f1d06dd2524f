/*
 * Sets off the end-of-level explosions on a timer once the mole's walk raises its finished event.
 */
using UnityEngine;

public class TunnelmoleEndExplosion : MonoBehaviour {
    public GameObject explosion;
    public GameObject[] bigExplosions;
	// Use this for initialization
	void Start () {
        // Subscribing to a static event means the handler has to be removed in OnDestroy.
        // Otherwise a destroyed instance would stay registered after the scene is reloaded.
        TunnelmoleWalk.onFinished += onFinished;
    }

    private void OnDestroy()
    {
        TunnelmoleWalk.onFinished -= onFinished;
    }

    private void onFinished()
    {
        // The small explosion goes off one second after the finish, and the big ones two seconds
        // later.
        Invoke("smallExplode", 1f);
        Invoke("bigExplode", 3f);
    }

    private void smallExplode()
    {
        explosion.SetActive(true);
    }
    private void bigExplode()
    {
        // Only the first two entries of bigExplosions are turned on, so the array needs at least
        // two elements.
        bigExplosions[0].SetActive(true);
        bigExplosions[1].SetActive(true);
    }

}
