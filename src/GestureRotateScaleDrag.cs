using UnityEngine;

/// <summary>
/// A placed sticker: it follows the finger that holds it, and turns and scales with a second
/// finger.
/// </summary>
public class GestureRotateScaleDrag : MonoBehaviour {

	Camera uiCamera;
	// The finger that spawned the sticker is still down, so it follows from the start.
	bool dragging = true;
	bool twoFingers;
	float startAngle;
	float startDistance;
	Quaternion startRotation;
	Vector3 startScale;

	void Awake(){
		uiCamera = GameObject.FindGameObjectWithTag("uicamera").GetComponent<Camera>();
	}

	void Update(){
		// A lifted finger ends the drag, so a sticker spawned by a tap stays where it appeared.
		if(Input.touchCount == 0 && !Input.GetMouseButton(0)){
			dragging = false;
		}
		// Cleared whenever two fingers are not down, so the next pinch measures from its own start.
		if(Input.touchCount != 2){
			twoFingers = false;
		}
		if(!dragging){
			return;
		}
		if(Input.touchCount == 2){
			Vector2 between = Input.GetTouch(1).position - Input.GetTouch(0).position;
			float angle = Mathf.Atan2(between.y, between.x) * Mathf.Rad2Deg;
			// Measured against the fingers' spread and angle when the second finger came down.
			if(!twoFingers){
				twoFingers = true;
				startAngle = angle;
				startDistance = between.magnitude;
				startRotation = transform.localRotation;
				startScale = transform.localScale;
			}
			transform.localRotation = startRotation * Quaternion.Euler(0, 0, angle - startAngle);
			transform.localScale = startScale * (between.magnitude / startDistance);
			return;
		}
		Vector3 position = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		position.z = transform.position.z;
		transform.position = position;
	}

	/// <summary>
	/// The finger that spawned the sticker was lifted.
	/// </summary>
	public void OnRelease(){
		dragging = false;
	}

	void OnPress(bool state){
		dragging = state;
	}
}
