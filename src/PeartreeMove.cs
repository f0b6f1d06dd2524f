/*
 * Moves the player sideways, either toward a set target or by device tilt, and keeps the walking
 * sound and two sprite animations in step with the speed. A target of Vector3.zero means none, so
 * tilt applies only while no target is set. calculatePosition turns the mouse position into a
 * ground-level world point that can serve as a target.
 */
using UnityEngine;

public class PeartreeMove : MonoBehaviour {
	private float speed;
	public float maxspeed;
	public float speedAdd;
	public float speedDivision;
	public SpriteAnimation velnetiaAnimator;
	public SpriteAnimation pipAnimator;
	[HideInInspector]
	public Vector3 target;

	public AudioClip walkSlowSFX;
	public AudioClip walkFastSFX;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(target != Vector3.zero){
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
			float _mouseDist = Vector3.Distance(transform.position, target);
			// Farther than 1 unit away, the speed is proportional to distance. Inside 1 unit, the
			// speed is scaled by the distance each frame until it falls under 0.5, which stops the
			// player and clears the target. Example: speed 4 at 0.5 units becomes 2.
			if(_mouseDist > 1){
				if(transform.position.x < target.x){
					speed = _mouseDist *maxspeed;
				}else if(transform.position.x > target.x){
					speed = -_mouseDist*maxspeed;
				}
			}else{
				speed = speed * _mouseDist;
				if(speed < 0.5f && speed > -0.5f ){
					speed = 0;
					target = Vector3.zero; 
					GetComponent<AudioSource>().Stop();
				}
			}
		}else if(target == Vector3.zero){
			// Speed drops to 0 if a step would carry the player off-screen. Tilt under 0.05 is a
			// dead zone, and tilt of 0.5 or more leaves the previous speed unchanged.
			float _screenX = Camera.main.WorldToScreenPoint(transform.position + Vector3.right * Input.acceleration.x * 20 * Time.deltaTime).x;
			if(_screenX < 0 || _screenX > Screen.width){
				speed = 0;
			}else if(Input.acceleration.x < 0.5 && Input.acceleration.x > -0.5){
				if(Input.acceleration.x < 0.05 && Input.acceleration.x > -0.05){
					speed = 0;
				}else{
					speed = Input.acceleration.x*20;
				}
			}
		}



		if(speed == 0){
			GetComponent<AudioSource>().Stop();
		}else if(speed > 5 || speed < -5){
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
			GetComponent<AudioSource>().clip = walkFastSFX;
		}else{
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
			GetComponent<AudioSource>().clip = walkSlowSFX;
		}
		transform.position = transform.position + Vector3.right * speed * Time.deltaTime;
		if(!velnetiaAnimator.playing){
			velnetiaAnimator.playWithKey("walk", true, false, 0f, true);
			pipAnimator.playWithKey("walk", true, false, 0f, true);
		}
		if(speed < 0  && !velnetiaAnimator.reverse){
			velnetiaAnimator.playReverse(true);
			pipAnimator.playReverse(true);
		}else if(speed >0 && velnetiaAnimator.reverse){
				velnetiaAnimator.playReverse(false);
				pipAnimator.playReverse(false);
	
		}	

		// The animation frame rate follows the absolute speed.
		float _frameSpeed = Mathf.Abs(speed)*3;
		velnetiaAnimator.spriteSpeed = _frameSpeed;
		pipAnimator.spriteSpeed = _frameSpeed;
	}
	

	public Vector3 calculatePosition(){
		
		
		Vector3 _mousePos = Input.mousePosition;
		// A depth of 10.5 from the camera sets the plane the mouse is projected onto.
		_mousePos.z = 10.5f;
		_mousePos=Camera.main.ScreenToWorldPoint (_mousePos);
		_mousePos.y = 0;
		return _mousePos;
	}
}
