/*
 * Copies the parent's sprite and scales it uniformly by 256 over its longer pixel side.
 */
using UnityEngine;
public class ScaleToFit : MonoBehaviour {
	public SpriteRenderer parentSprite;
	public SpriteRenderer thisSprite;
	
	void Start () {
		thisSprite.sprite = parentSprite.sprite;

		float newScale;
		// A 512 by 256 sprite gives 256/512 = 0.5.
		if(thisSprite.sprite.rect.width > thisSprite.sprite.rect.height){
			newScale = 256 / thisSprite.sprite.rect.width;
		}else{
			newScale = 256 / thisSprite.sprite.rect.height;
		}
		thisSprite.gameObject.transform.localScale = new Vector3(newScale, newScale, newScale);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
