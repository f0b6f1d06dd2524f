/*
 * Counts the pickups of one type that register and those that are collected, and turns that ratio
 * into a rating for MZScoreManager. Awake attaches handlers to the static MZPickup events, and
 * OnDestroy removes them. SaveRating reads both counters and runs on pickup or at game end, as the
 * SaveData flags choose. The rating settings are written to and read from a dictionary under the
 * key "pickupctrl".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Garralia.MazeGame.Serialization;

namespace Garralia.MazeGame.Game
{
    public class MZPickupController : MZGameEventListener, IMZSerializable
    {
        public string pickupType = "";

        [Serializable]
        public class SetRatingData
        {
            [Serializable]
            public class EvenlyData
            {
                public bool save;

                [MZSerializeFieldIfTrue("setRatingData.setEvenlyData.save")]
                public int minimumRating;

                [MZSerializeFieldIfTrue("setRatingData.setEvenlyData.save")]
                public int maximumRating = 3;

                public bool roundUp;
            }

            [Serializable]
            public class SetFixedData
            {
                public bool save;

                [MZSerializeFieldIfTrue("setRatingData.setFixedData.save")]
                public float everyPercentage = 10f;

                [MZSerializeFieldIfTrue("setRatingData.setFixedData.save")]
                public bool add = true;
            }

            [Serializable]
            public class CustomData
            {
                public bool save;

                [MZSerializeFieldIfTrue("setRatingData.setCustomData.save")]
                public float[] percentages;
            }

            public enum Type
            {
                SetEvenly,
                SetFixed,
                SetCustom
            }

            public Type type;

            /// <summary>
            /// Passed as the rank to MZScoreManager.SetRating. There, a rank below the stored one
            /// lets a rating replace it even when the rating is lower.
            /// </summary>
            public int ratingRank;

            public EvenlyData setEvenlyData;
            public SetFixedData setFixedData;
            public CustomData setCustomData;
        }

        public SetRatingData setRatingData;

        [Serializable]
        public class SaveData
        {
            public bool saveOnPickedUp;

            public bool saveOnGameEnd;

            public bool saveOnGameEndWin;

            public bool saveOnGameEndLose;
        }

        public SaveData saveData;

        /// <summary>
        /// Only registrations raised after this component's Awake are counted, because the handler
        /// is attached there.
        /// </summary>
        public int totalPickups { get; private set; }

        public int totalPickedUp { get; private set; }

        public static event Action<MZPickupController, MZPickup> PickupPickedUp;

        [Serializable]
        public class SignalSenders
        {
            public MZSignalSender pickupPickedUp;
        }

        public SignalSenders signalSenders;

        protected override void Awake()
        {
            base.Awake();
            MZPickup.Registered += MZPickup_OnRegistered;
            MZPickup.PickedUp += MZPickup_OnPickedUp;
            totalPickups = 0;
            totalPickedUp = 0;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MZPickup.Registered -= MZPickup_OnRegistered;
            MZPickup.PickedUp -= MZPickup_OnPickedUp;
        }

        private void MZPickup_OnRegistered(MZPickup pickup)
        {
            if (pickup.type.Equals(pickupType)) { totalPickups++; }
        }

        private void MZPickup_OnPickedUp(MZPickup pickup)
        {
            if (pickup.type.Equals(pickupType)) { totalPickedUp++; }
            // This test sits outside the type check, so collecting a pickup of any type refreshes
            // the rating when saveOnPickedUp is set.
            if (saveData.saveOnPickedUp) { SaveRating(); }
        }

        protected void SaveRating()
        {
            // Percentage of matching pickups collected, e.g. 3 of 12 gives 25; none to collect gives 0.
            float progress = totalPickups > 0 ? (float)totalPickedUp / totalPickups * 100f : 0f;
            // Each mode sends an absolute rating. MZScoreManager.SetRating drops it unless it
            // beats the current rating or comes with a smaller rank.
            switch (setRatingData.type)
            {
                case SetRatingData.Type.SetEvenly:
                    float minRating = setRatingData.setEvenlyData.minimumRating;
                    float maxRating = setRatingData.setEvenlyData.maximumRating;
                    // Interpolates linearly between the two ratings. With minimum 0, maximum 3 and
                    // progress 50 the value is 1.5, which gives 2 with roundUp and 1 without.
                    int applyRating = Mathf.CeilToInt(minRating + (maxRating - minRating) * progress / 100f);
                    if (!setRatingData.setEvenlyData.roundUp)
                        applyRating = Mathf.FloorToInt(minRating + (maxRating - minRating) * progress / 100f);
                    MZScoreManager.instance.SetRating(applyRating, setRatingData.ratingRank);
                    break;
                case SetRatingData.Type.SetFixed:
                    // Gives one step per full everyPercentage of progress: 25 percent in steps of
                    // 10 gives 2, or -2 when add is false. The result is sent as the rating
                    // itself.
                    int modifier = Mathf.FloorToInt(progress / setRatingData.setFixedData.everyPercentage);
                    if (!setRatingData.setFixedData.add)
                        modifier *= -1;
                    MZScoreManager.instance.SetRating(modifier, setRatingData.ratingRank);
                    break;
                case SetRatingData.Type.SetCustom:
                    int currentRating = -1;
                    float[] percentages = setRatingData.setCustomData.percentages;
                    // Checks every threshold, and the last one reached wins: with 20, 50 and 80
                    // and progress 60 the rating is 2. If none is reached the rating stays -1.
                    for (int i = 0; i < percentages.Length; ++i)
                        if (progress >= percentages[i])
                            currentRating = (i + 1);
                    MZScoreManager.instance.SetRating(currentRating, setRatingData.ratingRank);
                    break;
            }
        }

        protected override void OnGameEnded(bool victorious)
        {
            // The three flags are tested separately, so saveOnGameEnd with a matching win or lose
            // flag runs SaveRating twice. The second call passes the same rating and rank, and
            // SetRating's guard ignores it.
            if (saveData.saveOnGameEnd) { SaveRating(); }
            if (victorious && saveData.saveOnGameEndWin) { SaveRating(); }
            if (!victorious && saveData.saveOnGameEndLose) { SaveRating(); }
        }

        #region Serialization

        public string Serialize(out Dictionary<string, object> outDict)
        {
            outDict = MZSerialization.Serialize(this, "setRatingData");
            // Deserialize looks for this same key, so the two strings must stay equal.
            return "pickupctrl";
        }

        public void Deserialize(Dictionary<string, object> inDict)
        {
            // The value under the key must be a Dictionary<string, object>, or the cast throws. A
            // missing key is logged only in debug builds and changes no fields.
            if (inDict.ContainsKey("pickupctrl"))
                MZSerialization.Deserialize((Dictionary<string, object>)inDict["pickupctrl"], this);
            else
                if (Debug.isDebugBuild)
                Debug.LogError("Could not find 'pickupctrl' key in the deserialized dictionary!");
        }

        #endregion
    }
}
