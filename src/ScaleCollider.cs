/*
 * Builds a PolygonCollider2D from a hit-shape sprite. It swaps in the hitsprites entry whose name
 * matches the current sprite, waits a few frames, adds the collider, then restores the original
 * sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleCollider : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public Sprite[] hitsprites;
	void Start () {
		StartCoroutine(BuildCollision());
	}

	IEnumerator BuildCollision(){
		int location = 0;
		Sprite tempOriginalSprite = spriteRenderer.sprite;
		for(int i=0;i<hitsprites.Length;i++){
			if(hitsprites[i].name == spriteRenderer.sprite.name){
				print("GEVONDEN" + i);
				location = i;
				break;
			}
		}
		// With no name match, location stays 0, so the first hit sprite is used.
		spriteRenderer.sprite = hitsprites[location];
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		gameObject.AddComponent<PolygonCollider2D>();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		spriteRenderer.sprite = tempOriginalSprite;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
