/*
 * Records its starting pose on Awake. collapse tweens it over one second to a world point 30
 * pixels in from the screen's bottom-right corner, then reset restores the pose and hides it.
 */
using UnityEngine;

public class pearTreeCollapsePears : MonoBehaviour {

Vector3 startPosition;
Quaternion startRotation;
    Vector3 bottomright;
    void Awake () {
        startPosition = transform.localPosition;
        startRotation = transform.rotation;
        bottomright = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 30, 0));
	}
    public void collapse()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("position", bottomright, "easeType", iTween.EaseType.easeInOutCubic, "time", 1f));
        Invoke("reset", 1.1f);
    }
    void reset()
    {
        transform.localPosition = startPosition;
        transform.rotation = startRotation;
        gameObject.SetActive(false);
    }
}
