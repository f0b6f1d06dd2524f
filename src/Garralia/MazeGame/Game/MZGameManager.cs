/*
 * Keeps one scene-wide manager that starts play when maze generation finishes and announces game
 * state changes. Awake keeps the first instance and subscribes it to the generator's finished
 * event, and OnDestroy unsubscribes. Start, pause, resume and end each fire their configured
 * signal senders first and then the matching static C# event, so inspector-wired receivers run
 * before code subscribers. Starting can wait in a coroutine, and ending reports the outcome both
 * through a win or lose sender and through the bool event argument.
 */
using System.Collections;
using Garralia.MazeGame.Maze;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZGameManager : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// When true, the maze-generated handler starts the game on its own; when false, other code
        /// has to call StartGame.
        /// </summary>
        public bool startGameOnMazeGenerated = true;
        /// <summary>
        /// Seconds to wait before the start signals fire; zero or a negative value skips the wait.
        /// </summary>
        public float startGameDelay;

        public SignalSenders signalSenders;

        #endregion Fields

        #region Singleton

        private static MZGameManager _instance;

        public static MZGameManager instance
        {
            get
            {
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // A duplicate destroys its whole GameObject and returns before subscribing, so
                // only the kept instance reacts to maze generation.
                Destroy(gameObject);
                return;
            }

            MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
        }

        #endregion Singleton

        #region Initialization & Destruction

        /// <summary>
        /// This also runs on destroyed duplicates that never subscribed; removing a handler that
        /// was never added does nothing in C#.
        /// </summary>
        private void OnDestroy()
        {
            MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
        }

        #endregion Initialization & Destruction

        #region Methods (Event Handlers)

        private void OnMazeGenerated()
        {
            if (startGameOnMazeGenerated)
            {
                StartGame();
            }
        }

        #endregion Methods (Event Handlers)

        #region Methods (Interface)

        public void StartGame()
        {
            // The coroutine runs on this MonoBehaviour, so deactivating or destroying this
            // GameObject stops a pending delayed start.
            StartCoroutine(StartGame(startGameDelay));
        }

        /// <summary>
        /// Public so that callers can run it with their own delay; the signals and event fire once,
        /// in the frame the wait ends.
        /// </summary>
        public IEnumerator StartGame(float startDelay)
        {
            if (startDelay > 0f)
            {
                yield return new WaitForSeconds(startDelay);
            }

            signalSenders.gameStart.SendSignals(this);

            if (GameStarted != null)
            {
                GameStarted();
            }
        }

        public void PauseGame()
        {
            signalSenders.gamePaused.SendSignals(this);

            if (GamePaused != null)
            {
                GamePaused();
            }
        }

        public void ResumeGame()
        {
            signalSenders.gameResumed.SendSignals(this);

            if (GameResumed != null)
            {
                GameResumed();
            }
        }

        /// <summary>
        /// The general ended sender fires before the win or lose sender, and both fire before
        /// GameEnded receives the same flag.
        /// </summary>
        public void EndGame(bool victorious)
        {
            signalSenders.gameEnded.SendSignals(this);

            if (victorious)
            {
                signalSenders.gameEndedWin.SendSignals(this);
            }
            else
            {
                signalSenders.gameEndedLose.SendSignals(this);
            }

            if (GameEnded != null)
            {
                GameEnded(victorious);
            }
        }

        #endregion Methods (Interface)

        #region Methods (Events)

        /// <summary>
        /// Static, so subscribers need no reference to the instance; they stay attached until they
        /// unsubscribe, even after this manager is destroyed.
        /// </summary>
        public static event System.Action GameStarted;

        public static event System.Action GamePaused;

        public static event System.Action GameResumed;

        public static event System.Action<bool> GameEnded;

        #endregion Methods (Events)

        #region Nested Types

        /// <summary>
        /// Each sender is assigned in the inspector, and it must be set before its matching method
        /// runs, because the methods call it with no null check.
        /// </summary>
        [System.Serializable]
        public class SignalSenders
        {
            public MZSignalSender gameStart;

            public MZSignalSender gamePaused;

            public MZSignalSender gameResumed;

            public MZSignalSender gameEnded;
            public MZSignalSender gameEndedWin;
            public MZSignalSender gameEndedLose;
        }

        #endregion Nested Types
    }
}
