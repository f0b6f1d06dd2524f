/*
 * Drops an extra pear after order seconds by pulling it toward a point below the player. It scores
 * as a pear on touching the player and is destroyed two seconds after dropping if not caught.
 */
using UnityEngine;

public class pearTreeExtraPear : MonoBehaviour {
    public float order = 0;
    public PeartreeGameController ps;
    Rigidbody myBody;
    bool allow = false;
    int frame = 0;
    
	// Use this for initialization
	void Start () {
        myBody = GetComponent<Rigidbody>();
        Invoke("Drop", order);
	}

    void Drop()
    {
        allow = true;
        Invoke("destroy", 2f);
    }

    void FixedUpdate()
    {
        if (allow)
        {
            frame++;
            // Alternates every physics step: even steps make the body kinematic and tween it
            // toward 1.5 units below the player, odd steps make it non-kinematic but fully frozen.
            if (frame % 2 == 0)
            {
                Debug.Log("MOVE");
                myBody.isKinematic = true;
                myBody.constraints = RigidbodyConstraints.None;
                iTween.MoveUpdate(gameObject, iTween.Hash("position", ps.playerTrans.position + Vector3.down * 1.5f, "easeType", iTween.EaseType.linear, "time", 1f, "islocal", true));
            }
            else
            {
                myBody.isKinematic = false;
                myBody.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
    }
    void OnCollisionEnter(Collision collision){
        if(collision.gameObject.tag == "player"){
            // An extra pear counts as a caught pear.
            ps.AddScore ((int)PeartreeItem.ItemType.Pear);
            gameObject.SetActive(false);
            destroy();
        }
    }
    void destroy()
    {
        Destroy(this.gameObject);
    }
}
