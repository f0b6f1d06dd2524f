/*
 * A collectible that a player picks up by entering its trigger. Start raises the static Registered
 * event and forces the collider into trigger mode. On pickup, the object can disable its collider,
 * sends its signals, and raises PickedUp. It then changes the score by scoreValue and can destroy
 * itself after a delay.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    [RequireComponent(typeof(Collider))]
    public class MZPickup : MonoBehaviour
    {
#region Fields
        public static System.Action<MZPickup> Registered;
        public static System.Action<MZPickup> PickedUp;

        public int scoreValue = 0;
        public string type = "";

        public DestroyOnPickup destroyOnPickup;
        /// <summary>
        /// Disabling the collider stops repeat pickups during the destroy delay; when this is
        /// false, each new entry runs OnPickedUp again.
        /// </summary>
        public bool disableOnPickedUp = true;
        public SignalSenders signalSenders;

        [System.Serializable]
        public class DestroyOnPickup
        {
            public bool enabled = true;
            public float delay = 1f;
        }

        [System.Serializable]
        public class SignalSenders
        {
            public MZSignalSender pickedUp;
        }
#endregion

#region Methods
        private void Start()
        {
            if (Registered != null) { Registered(this); }

            GetComponent<Collider>().isTrigger = true;
        }

        private void OnTriggerEnter(Collider collider)
        {
            var player = collider.GetComponent<MZPlayer>();

            if (player == null) { return; }

            OnPickedUp();
        }

        private void OnPickedUp ()
        {
            if (disableOnPickedUp)
            {
                GetComponent<Collider>().enabled = false;
            }

            signalSenders.pickedUp.SendSignals(this);

            if (PickedUp != null) { PickedUp(this); }

            // Zero leaves the score unchanged; a negative value goes to DecreaseScore as it is,
            // and a positive one goes to IncreaseScore.
            if (scoreValue != 0)
            {
                if (scoreValue < 0)
                {
                    MZScoreManager.instance.DecreaseScore(scoreValue);
                }
                else if (scoreValue > 0)
                {
                    MZScoreManager.instance.IncreaseScore(scoreValue);
                }
            }

            // The delay is in seconds, so with the default of 1 the object remains for one second
            // after pickup.
            if (destroyOnPickup.enabled) { Destroy(gameObject, destroyOnPickup.delay); }
        }
#endregion
    }
}
