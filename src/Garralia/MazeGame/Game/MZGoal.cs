/*
 * A trigger goal in the maze that reacts when a player enters it, acting either as the correct
 * goal or as a wrong one. Start raises the static Registered event and forces the collider into
 * trigger mode. A correct goal sends its signals, raises GoalComplete and may end the game. A
 * wrong goal sends its own signals, raises WrongGoal, and can schedule damage, end the game or
 * disable the player's collider as wrongGoalData specifies. Serialize and Parse add the two goal
 * flags to the base dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Garralia.MazeGame.Maze;

namespace Garralia.MazeGame.Game
{
    /// <summary>
    /// RequireComponent makes Unity add a Collider when none exists, so the GetComponent call in
    /// Start finds one.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class MZGoal : MZSerializableObject
    {
#region Fields
        public static System.Action<MZGoal> Registered;
        public static System.Action<MZGoal> GoalComplete;
        public static System.Action<MZGoal> WrongGoal;

        public WrongGoalData wrongGoalData;
        public SignalSenders signalSenders;

        /// <summary>
        /// When false, entry takes the wrong-goal branch and wrongGoalData applies; the
        /// endGameOnTrigger flag below is read only by the correct branch.
        /// </summary>
        public bool correctGoal = true;
        public bool endGameOnTrigger = true;

        [System.Serializable]
        public class WrongGoalData
        {
            public Damage damage;
            public bool endGameOnTrigger = false;
            public bool disablePlayerColliderOnTrigger = false;

            [System.Serializable]
            public class Damage
            {
                public bool enabled = false;
                public Type type;
                /// <summary>
                /// absoluteDamage is a fixed amount, while relativeDamage is a percentage of the
                /// player's health at the moment of entry.
                /// </summary>
                public float absoluteDamage = 0;
                public float relativeDamage = 0;
                public float delay = 0;

                public enum Type { Absolute, Relative }
            }
        }
        [System.Serializable]
        public class SignalSenders
        {
            public MZSignalSender goalComplete;
            public MZSignalSender wrongGoal;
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

            CompleteGoal(player);
        }

        private void CompleteGoal (MZPlayer player)
        {
            if (correctGoal)
            {
                signalSenders.goalComplete.SendSignals(this);

                if (GoalComplete != null) { GoalComplete(this); }

                if (endGameOnTrigger && MZGameManager.instance)
                {
                    // EndGame receives correctGoal, which is true here and false in the wrong-goal
                    // branch below.
                    MZGameManager.instance.EndGame(correctGoal);
                }
            }
            else
            {
                signalSenders.wrongGoal.SendSignals(this);

                if (WrongGoal != null) { WrongGoal(this); }

                if (wrongGoalData.damage.enabled)
                {
                    // The coroutine waits out the delay without blocking, so the game-ending and
                    // collider steps below run immediately.
                    StartCoroutine(WaitForPlayerDamage(player));
                }

                if (wrongGoalData.endGameOnTrigger && MZGameManager.instance)
                {
                    MZGameManager.instance.EndGame(correctGoal);
                }

                if (wrongGoalData.disablePlayerColliderOnTrigger)
                {
                    player.GetComponent<Collider>().enabled = false;
                }
            }
        }

        System.Collections.IEnumerator WaitForPlayerDamage (MZPlayer player)
        {
            // The amount is fixed before the delay: relativeDamage 25 with health 80 gives 25 /
            // 100 * 80 = 20, even if health changes while waiting.
            var damageAmount = 0f;

            switch (wrongGoalData.damage.type)
            {
                case WrongGoalData.Damage.Type.Absolute:    damageAmount = wrongGoalData.damage.absoluteDamage; break;
                case WrongGoalData.Damage.Type.Relative:    damageAmount = wrongGoalData.damage.relativeDamage / 100f * player.health; break;
            }

            yield return new WaitForSeconds(wrongGoalData.damage.delay);

            player.Damage(damageAmount);
        }

        override public Dictionary<string, object> Serialize ()
        {
            var dict = base.Serialize();

            // Parse reads the same "correct" and "endontr" keys that are added here.
            dict.Add("correct", correctGoal);
            dict.Add("endontr", endGameOnTrigger);

            return dict;
        }

        override public void Parse(Dictionary<string, object> dict)
        {
            base.Parse(dict);

            // A missing key leaves the current value unchanged, and a present value must be a
            // boxed bool for the cast to succeed.
            if (dict.ContainsKey("correct"))     { correctGoal = (bool)dict["correct"];      }
            if (dict.ContainsKey("endontr"))     { endGameOnTrigger = (bool)dict["endontr"]; }
        }
#endregion
    }
}
