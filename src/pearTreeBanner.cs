/*
 * Slides the banner right at speed from startPosition to its mirror, -950 to 950 by default. It
 * then resets the banner, notifies onEnded listeners and deactivates itself.
 */
using UnityEngine;

public class pearTreeBanner : MonoBehaviour {

    public delegate void endDelegate();
    public static endDelegate onEnded;
    public float speed;
    public float startPosition = -950;
    
    SpriteRenderer sprite;

	// Use this for initialization
	void Awake () {
        sprite = gameObject.GetComponent<SpriteRenderer>();
	}
    void Start()
    {
        transform.localPosition = new Vector3(startPosition, transform.localPosition.y, 0);
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.right * speed * Time.deltaTime);
        if (transform.localPosition.x >= -startPosition)
        {
            // Resetting before deactivation matters because Start does not run again when the
            // object is re-enabled.
            transform.localPosition = new Vector3(startPosition, transform.localPosition.y, 0);
            if (onEnded != null){
                onEnded();
            }
            gameObject.SetActive(false);
        }
	}
}
