using UnityEngine;
using System.Collections.Generic;

namespace Garralia.MazeGame.Game {
	[RequireComponent(typeof(Rigidbody))]
	public class MZPlayerMovementMotor : MonoBehaviour 
	{
		const string Horizontal = "Horizontal";
		const string Vertical = "Vertical";
		
		public Controls[] controls;
		public Movement movement;
		public bool invertedControls = false;
		
		[System.Serializable]
		public class Controls 
		{
			public Type type;
			public List<BuildTargets> targets;
			
			public enum Type 
			{
				Accelerometer,
				Joystick
			}
			
			public enum BuildTargets
			{
				All,
				Other,
				Android,
				iOS,
				WindowsPhone8,
				WindowsRT,
				WindowsMetro
			}
		
		}
		
		[System.Serializable]
		public class Movement 
		{
			public float acceleration = 1.0f;
			public float maxSpeed = 10.0f;
		}
		
		MZPlayer _player;
		Transform _transform;
		Rigidbody _rigidbody;
		
		void Start() 
		{
			_player = GetComponent<MZPlayer>();
		
			_transform = transform;
			_rigidbody = GetComponent<Rigidbody>();
		}
		
		void FixedUpdate()
		{
			if (_player.canMove)
			{
				Vector3 move = Vector3.zero;
				float controlCount = 0;
				for (int i = 0; i < controls.Length; i++)
				{
					Controls ctrl = controls[i];
					bool matchesTarget = false;
					if (ctrl.targets.Contains(Controls.BuildTargets.All))
					{
						matchesTarget = true;
					}
					#if UNITY_ANDROID
					if (!matchesTarget && ctrl.targets.Contains(Controls.BuildTargets.Android))
					{
						matchesTarget = true;
					}
					#endif
					#if UNITY_IPHONE
					if (!matchesTarget && ctrl.targets.Contains(Controls.BuildTargets.iOS))
					{
						matchesTarget = true;
					}
					#endif
					#if UNITY_WINDOWSPHONE

						#if UNITY_WP_8_1
						if (!matchesTarget && ctrl.targets.Contains(Controls.BuildTargets.WindowsPhone8))
						{
							matchesTarget = true;
						}
						#endif

					#endif

					#if UNITY_WINRT 

						#if UNITY_WSA_8_1
						if (!matchesTarget && ctrl.targets.Contains(Controls.BuildTargets.WindowsRT))
						{
							matchesTarget = true;
						}
						#endif

					#endif


					if (matchesTarget)
					{
						switch (ctrl.type)
						{
							case Controls.Type.Accelerometer: 
								
								
								move += HandleAccelerometerInput();
								break;
							case Controls.Type.Joystick: 
								
								
								move += HandleJoystickInput();
								break;
						}
						
						controlCount++;
					}
				}
				
				_rigidbody.AddForce(move / Mathf.Max(controlCount, 1) * movement.acceleration);
			}
		
			Vector3 vel = _rigidbody.velocity;
			if (!GetComponent<Rigidbody>().isKinematic)
			{
				if (vel.x > movement.maxSpeed)
				{
					GetComponent<Rigidbody>().velocity = new Vector3(movement.maxSpeed, 0, vel.z);
				}
                else if (vel.x < -movement.maxSpeed)
				{
					GetComponent<Rigidbody>().velocity = new Vector3(-movement.maxSpeed, 0, vel.z);
				}
				if (vel.z > movement.maxSpeed)
				{
					GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, movement.maxSpeed);
				}
                else if (vel.z < -movement.maxSpeed)
				{
					GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, -movement.maxSpeed);
				}
			}
		}
		
		Vector3 HandleJoystickInput()
		{
			Vector3 move = Vector3.zero;
			if (!invertedControls)
			{
				move.x = Input.GetAxis(Horizontal);
				move.z = Input.GetAxis(Vertical);
			}
			else
			{
				move.x = -Input.GetAxis(Horizontal);
				move.z = -Input.GetAxis(Vertical);
			}
			
			if (move.sqrMagnitude > 1.0f)
			{
				move.Normalize();
			}
			
			return move;
		}
		
		Vector3 HandleAccelerometerInput()
		{
			Vector3 move = Vector3.zero;
			if (!invertedControls)
			{
				move.x = Input.acceleration.x;
				move.z = Input.acceleration.y;
			}
			else
			{
				move.x = -Input.acceleration.x;
				move.z = -Input.acceleration.y;
			}
			
			if (move.sqrMagnitude > 1.0f)
			{
				move.Normalize();
			}
			
			return move;
		}
	}
}
