/*
 * Keeps a running score and a rating, and raises signal senders and static C# events when either
 * one changes. The instance property returns one shared manager, and creates a GameObject holding
 * this component on first use if none exists. A second component removes itself in Awake. Score
 * changes go through UpdateScore, which recomputes the rating from score thresholds. Other
 * controllers set ratings directly through SetRating, where a rank decides which source may
 * override which.
 */
using System;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZScoreManager : MZGameEventListener
    {
        #region Public Variables

        [Serializable]
        public class ScoreSignalSenders
        {
            public MZSignalSender scoreUpdated;
            public MZSignalSender scoreIncreased;
            public MZSignalSender scoreDecreased;
        }

        [Serializable]
        public class ScoreRating
        {
            [Serializable]
            public class RatingSignalSenders
            {
                public MZSignalSender ratingUpdated;
                public MZSignalSender ratingIncreased;
                public MZSignalSender ratingDecreased;
            }

            public bool useRatings = true;
            public int[] ratings;
            public RatingSignalSenders scoreSignalSenders;
        }

        /// <summary>
        /// This manager's own rank for ratings based on score thresholds. OnGameStart copies it
        /// into currentRatingRank.
        /// </summary>
        public int ratingRank = 0;

        public ScoreSignalSenders scoreSignalSenders;
        public ScoreRating scoreRating;

        #endregion

        #region Private Variables

        private static MZScoreManager _instance;

        #endregion

        #region Public Properties

        public static MZScoreManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject("_MZScoreManager").AddComponent<MZScoreManager>();
                return _instance;
            }
            private set { _instance = value; }
        }

        public int currentScore { get; private set; }

        public int currentRating { get; private set; }

        public int currentRatingRank { get; private set; }

        #endregion

        #region Events

        public static event Action<int> ScoreUpdated;
        public static event Action<int> ScoreIncreased;
        public static event Action<int> ScoreDecreased;
        public static event Action<int> RatingUpdated;
        public static event Action<int> RatingIncreased;
        public static event Action<int> RatingDecreased;

        #endregion

        protected override void Awake()
        {
            if (_instance == null) { _instance = this; }
            else if (_instance != this) { Destroy(this); return; }
            // Resets state here too, so a newly created manager starts with score 0 and rating -1.
            OnGameStart();

            base.Awake();
        }

        protected override void OnGameStart()
        {
            currentScore = 0;
            // -1 means no rating has been reached yet. CheckRating and the custom rating modes use
            // the same value.
            currentRating = -1;
            currentRatingRank = ratingRank;
        }

        public void IncreaseScore(int amount)
        {
            // The sign is dropped, so IncreaseScore(-5) still adds 5. ScoreIncreased receives the
            // amount, while ScoreUpdated, fired earlier from UpdateScore, receives the new total.
            amount = Mathf.Abs(amount);
            UpdateScore(amount);
            scoreSignalSenders.scoreIncreased.SendSignals(this);
            if (ScoreIncreased != null)
                ScoreIncreased(amount);
        }

        public void DecreaseScore(int amount)
        {
            amount = Mathf.Abs(amount);
            UpdateScore(-amount);
            scoreSignalSenders.scoreDecreased.SendSignals(this);
            if (ScoreDecreased != null)
                ScoreDecreased(amount);
        }

        private void UpdateScore(int amount)
        {
            currentScore += amount;
            scoreSignalSenders.scoreUpdated.SendSignals(this);
            if (ScoreUpdated != null)
                ScoreUpdated(currentScore);
            CheckRating();
        }

        public void IncreaseRating(int rank)
        {
            SetRating(currentRating + 1, rank);
        }

        public void DecreaseRating(int rank)
        {
            // The lower rating passes SetRating's guard only when rank is smaller than
            // currentRatingRank. Otherwise nothing changes.
            SetRating(currentRating - 1, rank);
        }

        public void SetRating(int rating, int rank)
        {
            // A rating is taken if it is higher, or if its rank is smaller than the stored rank,
            // whatever its value. With rating 2 at rank 1, SetRating(1, 0) lowers the rating to 1
            // and fires RatingDecreased, while SetRating(1, 1) is ignored. An equal rating with a
            // smaller rank stores the rank and fires only the update signals.
            if (currentRating < rating || currentRatingRank > rank)
            {
                int oldRating = currentRating;
                currentRatingRank = rank;
                UpdateRating(rating);
                // As in CheckRating, the Increased and Decreased handlers come after RatingUpdated.
                if (rating > oldRating)
                {
                    scoreRating.scoreSignalSenders.ratingIncreased.SendSignals(this);
                    if (RatingIncreased != null)
                        RatingIncreased(currentRating);
                }
                else if (rating < oldRating)
                {
                    scoreRating.scoreSignalSenders.ratingDecreased.SendSignals(this);
                    if (RatingDecreased != null)
                        RatingDecreased(currentRating);
                }
            }
        }

        private void CheckRating()
        {
            // Score thresholds are skipped once SetRating has stored a rank above this manager's
            // ratingRank.
            if (currentRatingRank > ratingRank) { return; }

            if (!scoreRating.useRatings || scoreRating.ratings.Length == 0) { return; }

            int oldRating = currentRating;
            int nextRating = -1;

            // The last threshold reached wins: with 100, 250 and 500 and a score of 300 the rating
            // becomes 2, and below 100 it falls back to -1. Unlike SetRating, this path can lower
            // the rating without any rank test.
            for (int i = 0; i < scoreRating.ratings.Length; ++i)
                if (currentScore >= scoreRating.ratings[i])
                    nextRating = (i + 1);

            if (nextRating < oldRating)
            {
                UpdateRating(nextRating);
                scoreRating.scoreSignalSenders.ratingDecreased.SendSignals(this);
                if (RatingDecreased != null)
                    RatingDecreased(currentRating);
            }
            else if (nextRating > oldRating)
            {
                UpdateRating(nextRating);
                scoreRating.scoreSignalSenders.ratingIncreased.SendSignals(this);
                if (RatingIncreased != null)
                    RatingIncreased(currentRating);
            }
        }

        private void UpdateRating(int rating)
        {
            currentRating = rating;
            if (scoreRating != null)
                scoreRating.scoreSignalSenders.ratingUpdated.SendSignals(this);
            if (RatingUpdated != null)
                RatingUpdated(currentRating);
        }

    }
}
