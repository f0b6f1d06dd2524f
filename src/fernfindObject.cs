/*
 * Animates one clickable spawn-point sprite: activate hides and shrinks it, then after the given
 * delay grows it back elastically and moves it to a level-dependent offset. remove sinks and
 * shrinks it, then restores its recorded home pose and clears its sprite. Presses forward the
 * current sprite to every onClickObject subscriber, which the game controller compares with its
 * target.
 */
using UnityEngine;

public class fernfindObject : MonoBehaviour {
	public delegate void clickObject(Sprite _sprite);
	public static clickObject onClickObject;


	Vector3 startScale;
	Vector3 startPosition;
	Vector3 homePosition;
	Vector3 stopScale = new Vector3(0.8f,0.8f,0.8f);
	SpriteRenderer spriteRender;
	public int level;
	float downState = 1f;

	void Awake(){
		spriteRender = gameObject.GetComponent<SpriteRenderer>();
		startScale = transform.localScale;
		homePosition = transform.localPosition;
	}

	/// <summary>
	/// Offsets follow the object's up axis: up by 1/50 on level 0, down by 1/8 on level 1, and down
	/// by 1/7 otherwise.
	/// </summary>
	public void activate(float _wait){
		print(level);
		if(level == 0)
		{
			startPosition = transform.localPosition + transform.up / 50;
		}else if(level == 1){
			startPosition = transform.localPosition - transform.up / 8;
		}else{
			startPosition = transform.localPosition - transform.up / 7;
		}
		transform.localScale = stopScale;
		spriteRender.enabled = false;
		Invoke("startTween",_wait);
	}

	void startTween(){
		spriteRender.enabled = true;
		iTween.MoveTo(gameObject,iTween.Hash("position",startPosition,"easeType",iTween.EaseType.easeOutElastic, "time",1f,"islocal",true));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",startScale,"easeType",iTween.EaseType.easeOutElastic, "time",1f));
	}

	public void remove(){
		iTween.MoveTo(gameObject,iTween.Hash("position",transform.localPosition - transform.up / 2,"easeType",iTween.EaseType.easeInElastic, "time",1f,"islocal",true));
		// reset runs when the scale tween completes, so the next activate computes its offset from
		// homePosition.
		iTween.ScaleTo(gameObject,iTween.Hash("scale",stopScale,"easeType",iTween.EaseType.easeInElastic, "time",1f,"oncomplete","reset"));
	}

	void reset(){
		transform.localScale = startScale;
		transform.localPosition = homePosition;
		spriteRender.sprite = null;
	}


	void OnPress(bool state){
		if(state){
			UIClick.click();
			if(onClickObject != null){
					onClickObject(gameObject.GetComponent<SpriteRenderer>().sprite);}
		}else{
			UIClick.unclick();
		}
	}
}
