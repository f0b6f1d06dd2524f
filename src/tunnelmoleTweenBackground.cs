/*
 * Drops the background along with the level when the mole finishes and releases the birds when
 * that move ends. On end game, it snaps the background back to its starting height.
 */
using UnityEngine;

public class tunnelmoleTweenBackground : MonoBehaviour {
    private float currentY;
    public GameObject birds;

	// Use this for initialization
	void Awake () {
        // The starting height is recorded in Awake, so onReset returns to it even after the drop.
        currentY = transform.localPosition.y;
        TunnelmoleWalk.onFinished += onFinished;
        TunnelmoleGenerateDragTiles.onEndGame += onReset;
    }

    private void OnDestroy()
    {
        TunnelmoleWalk.onFinished -= onFinished;
        TunnelmoleGenerateDragTiles.onEndGame -= onReset;
    }
    private void onFinished()
    {
        // After a one-second delay, this lowers the background 3.2 units over two seconds, the
        // same move TunnelmoleGenerateDragTiles makes. ReleaseTheBirds runs when the move
        // completes.
        iTween.MoveTo(this.gameObject, iTween.Hash("y", currentY -3.2f, "easeType", iTween.EaseType.easeInOutQuad, "time", 2f, "islocal", true, "delay", 1f, "oncomplete", "ReleaseTheBirds"));
    }

    void ReleaseTheBirds()
    {
        birds.SetActive(true);
    }

    void onReset()
    {
        // The 0.1 s tween returns the background almost at once.
        iTween.MoveTo(this.gameObject, iTween.Hash("y", currentY , "easeType", iTween.EaseType.easeInOutQuad, "time", .1f , "islocal", true));
    }
}
