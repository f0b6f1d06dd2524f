using UnityEngine;

public class SelectFromList : MonoBehaviour {

	public GameObject itemPrefab;
	public float breakDistance;
	
	float xStart;
	float xDistance;
	bool drag;
	GestureRotateScaleDrag lastPlacedScript;
	Sprite sprite;
	Camera camera;
	public Transform parent;
	float pressTime;



	void Awake () {
		camera =  GameObject.FindGameObjectWithTag("uicamera").GetComponent<Camera>();
	}
	void Start(){
		sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
	}
	void Update () {
		// Dragging left past breakDistance in world units spawns an item, and spawn clears drag,
		// so it fires once per press.
		if(drag && xStart - calculatePosition().x > breakDistance){
			spawn(false);
		}
	}

	void spawn(bool center){
		// Scroll dragging stays off while the new item follows the finger; releasing turns it back
		// on.
		gameObject.GetComponent<UIDragScrollView>().enabled = false;
		drag = false;
		
		GameObject newSpawned = Instantiate(itemPrefab);
		newSpawned.transform.parent = parent;
		newSpawned.transform.localScale = Vector3.one *100;
		newSpawned.GetComponent<SpriteRenderer>().sprite = sprite;
		// Each spawn takes the next shared sorting order, so newer items draw on top.
		newSpawned.GetComponent<SpriteRenderer>().sortingOrder = MirrorDepthSorting.CurrentDepth;
		MirrorDepthSorting.CurrentDepth++;
		
		lastPlacedScript = newSpawned.GetComponent<GestureRotateScaleDrag>();
	}

	void OnPress (bool state) {
		if (state) {
			drag = true;
			xStart = calculatePosition().x;
			pressTime = Time.time;
		}else{
			drag = false;
			gameObject.GetComponent<UIDragScrollView>().enabled = true;
			if(lastPlacedScript != null){
				lastPlacedScript.OnRelease();
			}
			// A tap shorter than 0.15 seconds also spawns an item.
			if(Time.time - pressTime < 0.15f){
				spawn(true);
			}
			
		}
	}
	public Vector2 calculatePosition(){
		Vector3 mousePosition =  Input.mousePosition; //so this is your mouse position
		mousePosition.z = 0.0F; //a part of the position has to be at some distance from the camera. so it can be like 0 or 100. i use 0
		//calculate the world position of the camera
		mousePosition = camera.ScreenToWorldPoint (mousePosition);

		return new Vector2(mousePosition.x,mousePosition.y);
	}
}
