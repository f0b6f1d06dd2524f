/*
 * Integrates the ball's height under gravity and a ground spring in fixed steps, then each frame
 * places it at that height, clamped to ground, squashed via MegaStretch by its depth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BallBounce : MonoBehaviour
{
	public float radius = 1.0f;
	public float ground;
	public float spring = 10.0f;
	public float py = 1.0f;
	public float mass = 1.0f;
	public float vel;
	public float timescale = 1.0f;
	MegaStretch mod;
	MegaModifyObject modobj;

	void FixedUpdate() 
	{
		float dt = Time.fixedDeltaTime * timescale;

		float accel = -9.81f;

		if ( py < ground ) 
		{
			// Spring pushback grows with depth: spring 10, depth 0.5 and mass 1 add 5 to gravity.
			accel += (spring * (ground - py)) / mass;
		}

		vel += accel * dt;
		py += vel * dt;
	}

	void Update()
	{
		if ( !mod )
		{
			mod = GetComponent<MegaStretch>();
			modobj = GetComponent<MegaModifyObject>();
		}

		if ( mod )
		{
			Vector3 created = transform.position;

			float scale = py - ground;

			if ( scale > 0.0f )
				scale = 0.0f;

			float newpos = py;

			if ( newpos < ground )
				newpos = ground;

			// Deforming turns off only when both last frame's and the new squash are zero.
			if ( mod.amount == 0.0f && scale == 0.0f )
			{
				modobj.enabled = false;
			}
			else
			{
				modobj.enabled = true;
			}

			mod.amount = scale / radius;
		
			created.y = newpos;

			transform.position = created;
		}
	}
}
