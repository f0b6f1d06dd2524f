/*
 * Subscribes four virtual no-op handlers to the static game start, pause, resume and end events in
 * Awake and removes them in OnDestroy, so subclasses override only the handlers they need.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZGameEventListener : MonoBehaviour
    {
        protected virtual void Awake()
        {
            MZGameManager.GameStarted += OnGameStart;
            MZGameManager.GamePaused += OnGamePaused;
            MZGameManager.GameResumed += OnGameResumed;
            MZGameManager.GameEnded += OnGameEnded;
        }

        /// <summary>
        /// The events are static, so without this a destroyed component's handlers would still be
        /// called.
        /// </summary>
        protected virtual void OnDestroy()
        {
            MZGameManager.GameStarted -= OnGameStart;
            MZGameManager.GamePaused -= OnGamePaused;
            MZGameManager.GameResumed -= OnGameResumed;
            MZGameManager.GameEnded -= OnGameEnded;
        }

        protected virtual void OnGameStart() { }
        protected virtual void OnGamePaused() { }
        protected virtual void OnGameResumed() { }
        protected virtual void OnGameEnded(bool victorious) { }
    }
}
