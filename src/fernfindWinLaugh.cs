/*
 * Bobs the object forever: after a random 0.2–0.8 s delay, tweenup and tweendown call each other
 * on completion, moving 0.075 above the starting local Y and back in legs of 0.08–0.12 s.
 */
using UnityEngine;

public class fernfindWinLaugh : MonoBehaviour {
	
	float margin = 0.075f;
	float locY;

	void Awake(){
		locY = transform.localPosition.y;
		Invoke ("tweenup",UnityEngine.Random.Range(0.2f,0.8f));
	}

	void tweenup(){
		iTween.MoveTo(gameObject,iTween.Hash("y",locY + margin,"easeType",iTween.EaseType.easeOutSine, "time",UnityEngine.Random.Range(0.08f,0.12f),"islocal",true,"oncomplete","tweendown"));
	}

	void tweendown(){
		iTween.MoveTo(gameObject,iTween.Hash("y",locY,"easeType",iTween.EaseType.easeOutSine, "time",UnityEngine.Random.Range(0.08f,0.12f),"islocal",true,"oncomplete","tweenup"));
	}
}
