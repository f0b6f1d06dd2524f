using UnityEngine;
using UnityEngine.SceneManagement;

public class TrashCanSwap : MonoBehaviour {
	public Sprite[] sprites;
	public SpriteRenderer sprite;
	bool trashcan = true;
	// Use this for initialization
	void awake () {
		
	}
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Toggles between sprites 0 and 1, so the array needs at least two entries.
	/// </summary>
	public void swap(){
		if(trashcan){
			sprite.sprite = sprites[1];
			trashcan = false;
		}else{
			sprite.sprite = sprites[0];
			trashcan = true;
		}
	}
}
