/*
 * Tracks, for each player, the checkpoints they have touched in order, with the most recent at the
 * end. When a player enters a checkpoint that is not already their latest, the previous latest is
 * deactivated and this one is moved to the end of the list. Activation events and signals then
 * fire, including when the player re-enters their current checkpoint. The dictionary is static and
 * shared by every checkpoint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZCheckPoint : MonoBehaviour
    {
#region Fields
        public static System.Action<MZCheckPoint> OnActivate;
        public static System.Action<MZCheckPoint> OnDeactivate;

        /// <summary>
        /// GetCheckPointsOf creates lists lazily, and no entry is ever removed from this dictionary
        /// here.
        /// </summary>
        public static Dictionary<MZPlayer, List<MZCheckPoint>> checkPointsData = new Dictionary<MZPlayer, List<MZCheckPoint>>();

        public bool destroyOnDeactivated = false;
        public SignalSenders signalSenders;

        [System.Serializable]
        public class SignalSenders
        {
            public MZSignalSender onActivate;
            public MZSignalSender onDeactivate;
        }
#endregion

#region Methods
        private void OnTriggerEnter(Collider collider)
        {
            var player = collider.GetComponent<MZPlayer>();

            if (player == null) { return; }

            var lastCheckPoint = MZCheckPoint.GetLastCheckPointOf(player);

            if (lastCheckPoint != this)
            {
                // The result is null for a player with no checkpoint yet, and Unity's implicit
                // bool also treats a destroyed object as false.
                if (lastCheckPoint)
                {
                    lastCheckPoint.Deactivate();
                }

                var checkPoints = MZCheckPoint.GetCheckPointsOf(player);

                // Removing before adding keeps each checkpoint in the list once and moves a
                // revisited one to the end: with [A, B, C], entering A deactivates C and gives [B,
                // C, A].
                if (checkPoints.Contains(this)) { checkPoints.Remove(this); }

                checkPoints.Add(this);
            }

            if (OnActivate != null) { OnActivate(this); }

            signalSenders.onActivate.SendSignals(this);
        }

        public void Deactivate ()
        {
            if (OnDeactivate != null) { OnDeactivate(this); }

            signalSenders.onDeactivate.SendSignals(this);

            // Destroy only deletes the object; its entry remains in the player's list.
            if (destroyOnDeactivated) { Destroy(gameObject); }
        }

        /// <summary>
        /// Never returns null: an unknown player gets a new empty list stored for them, and callers
        /// modify that stored list in place.
        /// </summary>
        public static List<MZCheckPoint> GetCheckPointsOf(MZPlayer player)
        {
            if (!checkPointsData.ContainsKey(player))
            {
                checkPointsData.Add(player, new List<MZCheckPoint>());
            }

            return checkPointsData[player];
        }

        public static MZCheckPoint GetLastCheckPointOf(MZPlayer player)
        {
            var checkPoints = MZCheckPoint.GetCheckPointsOf(player);

            if (checkPoints.Count == 0) { return null; }

            return checkPoints[checkPoints.Count - 1];
        }
#endregion
    }
}
