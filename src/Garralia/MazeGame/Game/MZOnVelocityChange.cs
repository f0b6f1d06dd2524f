/*
 * Watches a rigidbody's speed each frame and fires configured signal senders when the speed falls
 * by at least each entry's threshold since the last change. Tracking pauses while the body is
 * missing or kinematic, or while its collider is disabled.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZOnVelocityChange : MonoBehaviour
    {
        public Rigidbody rigidBody;
        private Collider _collider;


        public VelocityChangeData[] velocityChanges;

        void Reset()
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// A value of -1 means no reading yet, so the first sample only records the speed.
        /// </summary>
        private float _prevMagnitude = -1;

        void Update()
        {
            if(_collider == false && rigidBody)
            {
                _collider = rigidBody.GetComponent<Collider>();
            }

            if(rigidBody == false || rigidBody.isKinematic == true || (_collider && _collider.enabled == false))
            {
                return;
            }

            float currMagnitude = rigidBody.velocity.magnitude;

            if(_prevMagnitude == -1)
            {
                _prevMagnitude = currMagnitude;
            }

            if(currMagnitude == _prevMagnitude)
            {
                return;
            }

            // Positive when slowing: a change from 5 to 2 gives 3, which fires an entry with
            // threshold 1 but not one with threshold 4.
            float velocityChange = _prevMagnitude - currMagnitude;
            _prevMagnitude = currMagnitude;

            for (int i = 0; i < velocityChanges.Length; i++)
            {
                if(velocityChanges[i].velocityChange <= velocityChange)
                {
                    velocityChanges[i].signalSender.SendSignals(this);
                }
            }
        }

        [System.Serializable]
        public class VelocityChangeData
        {
            public MZSignalSender signalSender;
            public float velocityChange = 1;
        }
    }
}
