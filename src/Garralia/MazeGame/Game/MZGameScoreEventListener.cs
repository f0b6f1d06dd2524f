/*
 * Extends the game-event listener with six virtual no-op handlers for the static score and rating
 * events, each taking an int. Awake calls the base first so the game events are hooked too, and
 * OnDestroy removes both sets.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZGameScoreEventListener : MZGameEventListener
    {
        protected override void Awake()
        {
            // The base call must stay, or the start, pause, resume and end handlers are never
            // subscribed for this component or its subclasses.
            base.Awake();

            MZScoreManager.ScoreUpdated += OnScoreUpdated;
            MZScoreManager.ScoreIncreased += OnScoreIncreased;
            MZScoreManager.ScoreDecreased += OnScoreDecreased;
            MZScoreManager.RatingUpdated += OnRatingUpdated;
            MZScoreManager.RatingIncreased += OnRatingIncreased;
            MZScoreManager.RatingDecreased += OnRatingDecreased;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            MZScoreManager.ScoreUpdated -= OnScoreUpdated;
            MZScoreManager.ScoreIncreased -= OnScoreIncreased;
            MZScoreManager.ScoreDecreased -= OnScoreDecreased;
            MZScoreManager.RatingUpdated -= OnRatingUpdated;
            MZScoreManager.RatingIncreased -= OnRatingIncreased;
            MZScoreManager.RatingDecreased -= OnRatingDecreased;
        }

        protected virtual void OnScoreUpdated(int score) { }
        protected virtual void OnScoreIncreased(int score) { }
        protected virtual void OnScoreDecreased(int score) { }
        protected virtual void OnRatingUpdated(int score) { }
        protected virtual void OnRatingIncreased(int score) { }
        protected virtual void OnRatingDecreased(int score) { }
    }
}
