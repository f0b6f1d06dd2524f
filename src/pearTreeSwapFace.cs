/*
 * Shows a face sprite for each onChangeFace code and plays a scared or happy sound when clips are
 * assigned. After 1 s it returns to faces[0], and a new change cancels the pending return.
 */
using UnityEngine;

public class pearTreeSwapFace : MonoBehaviour {
	private SpriteRenderer spriteRender;
	public Sprite[] faces;
	public AudioClip[] soundFXScared;
	public AudioClip[] soundFXHappy;
	private int otherHappyFace;
	// Use this for initialization
	void Awake(){
		if(soundFXScared.Length!=0){
		gameObject.AddComponent<AudioSource>();
		}
		spriteRender = gameObject.GetComponent<SpriteRenderer>();
		PeartreeGameController.onChangeFace += changeFace;
	}

	void OnDestroy(){
		PeartreeGameController.onChangeFace -= changeFace;
	}

	void changeFace(int _type){
		CancelInvoke();
		if(soundFXScared.Length != 0){
			if(_type == 2){
				GetComponent<AudioSource>().PlayOneShot(soundFXScared[Random.Range(0,soundFXScared.Length)]);
			}else if(_type == 1) {
				GetComponent<AudioSource>().PlayOneShot(soundFXHappy[Random.Range(0,soundFXHappy.Length)]);
			}
		}
		// Happy requests alternate between faces[3] and faces[1], starting with faces[3].
		if(_type == 1){
			if(otherHappyFace == 0){
				_type = 3;
				otherHappyFace = 1;
			}else{
				otherHappyFace = 0;
			}
		}
		spriteRender.sprite = faces[_type];
		Invoke("changeBack", 1f);
	}

	void changeBack(){
		
		spriteRender.sprite = faces[0];
	}


}
