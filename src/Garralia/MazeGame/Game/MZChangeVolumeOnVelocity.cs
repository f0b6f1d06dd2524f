/*
 * Maps a rigidbody's speed to an audio source's volume and pitch, interpolating linearly between
 * the configured minimum and maximum values. Start caches the collider and the three ranges.
 * Update recalculates only when the speed differs from the last recorded value. It uses the low
 * end whenever the body is kinematic or its collider is disabled.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZChangeVolumeOnVelocity : MonoBehaviour
    {
#region Fields
        public AudioSource audioSource;
        public Rigidbody rigidBody;
        public float minimumVelocity = 0;
        public float maximumVelocity = 0;
        public float minimumVolume = 0;
        public float maximumVolume = 0;
        public float minimumPitch = 0;
        public float maximumPitch = 0;

        public bool adjustVolume = true;
        public bool adjustPitch = true;
#endregion

#region Private
        float _volDiff;
        float _pitchDiff;
        float _velDiff;
        float _prevMagnitude = -1f;

        Rigidbody _rigidbody;
        Collider _collider;
#endregion

#region Methods
        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it fills both
        /// references from this GameObject.
        /// </summary>
        void Reset ()
        {
            audioSource = GetComponent<AudioSource>();
            rigidBody = GetComponent<Rigidbody>();
        }

		void Start ()
		{
			_rigidbody = rigidBody;
			_collider = _rigidbody ? _rigidbody.GetComponent<Collider>() : null;

			// The differences are computed once here, so later edits to the maximum values have no
			// effect until Start runs again.
			_volDiff = maximumVolume - minimumVolume;
			_velDiff = maximumVelocity - minimumVelocity;
			_pitchDiff = maximumPitch - minimumPitch;
		}

		void Update()
		{
			if (!audioSource || !rigidBody) { return; }

			var currentMagnitude = _rigidbody.velocity.magnitude;

			// -1 means no speed has been recorded yet, because a magnitude is never negative; the
			// first Update only records the speed and then exits at the next check.
			if (_prevMagnitude == -1f) { _prevMagnitude = currentMagnitude; }

			if (currentMagnitude == _prevMagnitude) { return; }

			_prevMagnitude = currentMagnitude;

			// Example: velocities 2 to 10 and current speed 6 give (6 - 2) / 8 = 0.5, and volumes
			// 0.2 to 1 then give 0.2 + 0.8 * 0.5 = 0.6.
			var velFactor = Mathf.Clamp((currentMagnitude - minimumVelocity) / _velDiff, 0f, 1f);

			if (rigidBody.isKinematic) { velFactor = 0; }
			if (!_collider.enabled) { velFactor = 0; }

			if (adjustVolume) { audioSource.volume = minimumVolume + _volDiff * velFactor; }
			if (adjustPitch) { audioSource.pitch = minimumPitch + _pitchDiff * velFactor; }
		}
#endregion
    }
}
