/*
 * Drives one dropped item from its hanging pose to being caught, missed or stolen. build plays the
 * type's animation, sizes a thin collider, places the item two units above its hang height and
 * tweens it down. shake and drop follow through iTween oncomplete callbacks. Pears and gifts then
 * fall under per-frame gravity in Update until they are caught or pass below y -1.5. Spiders
 * instead bounce on a tween, keep a line drawn back to their start, and take a shown pear from the
 * controller on contact with the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeartreeItem : MonoBehaviour {
	public SpriteRenderer sprite;
	public SpriteAnimation spriteAnimation;
	public string[] animations;

	public BoxCollider boxCollider;

	public PeartreeGameController ps;

	public LineRenderer spiderLine;
	private Vector3 spiderStart;

	private bool falling;
	private float gravity = 0.0968f;
	private float speed;

	public AudioClip[] negativeSFX;

	public GameObject positiveParticle;
	public GameObject negativeParticle;

	/// <summary>
	/// Order matters: the values index animations and are passed to PeartreeGameController.AddScore
	/// as ints.
	/// </summary>
	public enum ItemType{
		Spider,
		Gift,
		Pear
	};

	int frame;
	Rigidbody myBody;

	public ItemType type;	

	void Awake(){
	}
	void Start () {
		StartCoroutine(build());
	}
	
	IEnumerator build(){
		spriteAnimation.playWithKey(animations[(int)type], false, false, 0f, false);
		yield return new WaitForSeconds(0.1f);
		// Sprite bounds are read after the animation starts. The collider centre uses the full
		// sprite height before the size is reset to a thin 1 × 0.2 × 1 box.
		sprite.transform.localPosition = new Vector3(0,sprite.bounds.min.y-transform.position.y,0);
		boxCollider.size = sprite.bounds.max - sprite.bounds.min;
		boxCollider.center = sprite.transform.localPosition - new Vector3(0,boxCollider.size.y/2,0);
		boxCollider.size = new Vector3(1,0.2f,1);

		// Maps x from -6..6 to a hang height of 2.5..3.5. Example: x 0 hangs at 3.
		float toposition = (transform.position.x+6)/12 + 2.5f;
		Vector3 dropposition = new Vector3(transform.position.x, toposition , 1);
		transform.position = new Vector3(transform.position.x, toposition + 2, 1);
		yield return new WaitForSeconds(0.1f);
		if(type == ItemType.Spider){
			spiderLine.enabled = true;
			// The start and current position coincide here, so the line begins with a zero offset.
			// Update then keeps it pointing from the item back to this start.
			spiderStart = transform.position;
			Vector3 _dist = spiderStart - transform.position;
			spiderLine.SetPosition(0,_dist);
		}
		 iTween.MoveTo(gameObject, iTween.Hash("position", dropposition, "easeType", iTween.EaseType.easeOutElastic, "time", 1f, "oncomplete", "shake"));
	}

	void shake(){
		if(type == ItemType.Spider){
			drop();
		}else{
			iTween.ShakePosition(gameObject,iTween.Hash("amount", new Vector3(0.05f,0.05f,0),"delay", 1f, "time", 1f, "oncomplete", "drop"));
		}
	}

	void drop(){
		Debug.Log("Drop");

		myBody = GetComponent<Rigidbody>();

		if(type == ItemType.Spider){
			iTween.ValueTo(gameObject,iTween.Hash("from", transform.position.y, "to", -0.5f, "easeType", iTween.EaseType.easeOutBounce, "time", 1.5f, "onupdate", "spiderbounce", "oncomplete", "grab"));
		}else{
			// Non-spiders fall by the manual gravity in Update, not by physics.
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;	
		}
		falling = true;
	}

	void spiderbounce(float _distance){
		transform.position = new Vector3(transform.position.x,_distance,0);
		// The bounce animation plays only on descending tween steps and never after a theft.
		if(_distance < spiderOldDistance && !stolen){
			spriteAnimation.playWithKey("spider_bounce", false, false, 0f, false);		
		}
		spiderOldDistance = _distance;
	 frame++;
	// Each tween update alternates the body between kinematic and unconstrained, and non-kinematic
	// and fully frozen.
	if(frame % 2 == 0){
		myBody.isKinematic = true;
		myBody.constraints = RigidbodyConstraints.None;
	}else{
		myBody.isKinematic = false;
		myBody.constraints = RigidbodyConstraints.FreezeAll;
	}
	}
	float spiderOldDistance;

	void grab(){
		myBody.isKinematic = true;
		myBody.constraints = RigidbodyConstraints.None;
		if(!stolen){
		// Without a theft the spider climbs to y 5 at once. Both cases also start the same climb
		// after a 1 s delay, each ending in destroy.
		iTween.MoveTo(gameObject, iTween.Hash("y", 5f, "easeType", iTween.EaseType.easeInCubic, "time", 1f, "oncomplete", "destroy"));
		}
		iTween.MoveTo(gameObject, iTween.Hash("y", 5f, "easeType", iTween.EaseType.easeInCubic, "delay", 1f, "time", 1f, "oncomplete", "destroy"));
	}

	// Update is called once per frame
	void Update () {
		if(type == ItemType.Spider){
			Vector3 _dist = spiderStart - transform.position;
			spiderLine.SetPosition(0,_dist);
		}
	
		if(falling && type != ItemType.Spider){
			transform.position = transform.position + Vector3.down*speed*Time.deltaTime;
			// Gravity is added once per frame rather than scaled by deltaTime, so the fall speed
			// depends on the frame count.
			speed += gravity;		

			// A missed item is hidden and stops colliding at once, but it is destroyed only 1.5 s
			// later, while its sound plays.
			if(transform.position.y < -1.5){
				GetComponent<AudioSource>().PlayOneShot(negativeSFX[Random.Range(0,negativeSFX.Length)]);
				if(type == ItemType.Pear){
					Instantiate(negativeParticle, transform.position, Quaternion.identity);
				}
				boxCollider.enabled = false;
				falling = false;
				sprite.enabled = false;
				Invoke("destroy",1.5f);
			}
		}
	}

	public void destroy(){
		Destroy(gameObject);
	}

	bool stolen;
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == "player"){
			if(type == ItemType.Spider){
				// A spider steals only when the tree shows at least one pear. With none, touching
				// the player does nothing.
				if(ps.pearCounter > 0){
					print("steal: "+ps.pearCounter);
					GetComponent<Collider>().enabled = false;

					spriteAnimation.playWithKey("spider_pear",false, false, 0f, false);
					iTween.MoveTo(gameObject, iTween.Hash("y", 5f, "easeType", iTween.EaseType.easeInCubic, "delay", 1f, "time", 1f, "oncomplete", "destroy"));
					// steal sets the scared face first, and AddScore(-1) then deducts a point
					// without overriding that face.
					ps.steal();
					stolen = true;
					ps.AddScore(-1);

				}

			}else{

				Instantiate(positiveParticle, transform.position, Quaternion.identity);
				ps.AddScore((int)type);

				gameObject.SetActive(false);
				destroy();
			}
		}
	}
}
