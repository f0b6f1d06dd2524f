/*
 * Spawns the player when the maze generator finishes, optionally after a delay, and respawns it
 * each time any player raises OnDie. The position comes from the player's last checkpoint, else a
 * random spawn point, else the player's recorded start position. After the game has ended,
 * spawning is skipped if configured. A player with no lives left ends the game as a loss when
 * endGameOnPlayerDeath is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Garralia.MazeGame.Maze;

namespace Garralia.MazeGame.Game
{
    public class MZPlayerController : MZGameEventListener
    {
        public MZPlayer player;

        public bool spawnPlayerOnMazeGenerated = true;
        public bool endGameOnPlayerDeath;
        public bool dontSpawnWhenGameIsOver = true;
        public float spawnPlayerDelay = 0;

        private bool _gameEnded;

        protected override void Awake()
        {
            base.Awake();

            MZMazeGenerator.MazeGenerationFinished += OnMazeGenerationFinished;
            MZPlayer.OnDie += OnPlayerDie;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerationFinished;
            MZPlayer.OnDie -= OnPlayerDie;
        }

        /// <summary>
        /// Runs inside MZPlayer.Damage with no delay, so the respawn happens before Damage goes on
        /// to fire the die signal.
        /// </summary>
        void OnPlayerDie(MZPlayer player)
        {
            SpawnPlayer(player); 
        }

        void OnMazeGenerationFinished()
        {
            if(spawnPlayerOnMazeGenerated)
            {
                StartCoroutine(RunSpawnPlayer(player));
            }
        }

        IEnumerator RunSpawnPlayer(MZPlayer player)
        {
            if(spawnPlayerDelay > 0)
            {
                yield return new WaitForSeconds(spawnPlayerDelay);
            }

            SpawnPlayer(player);
        }

        void SpawnPlayer(MZPlayer player)
        {
            if(dontSpawnWhenGameIsOver && _gameEnded)
            {
                return;
            }

            // With zero or fewer lives and endGameOnPlayerDeath off, this falls through to a
            // normal respawn.
            if (player.lives <= 0 && endGameOnPlayerDeath)
            {
                MZGameManager.instance.EndGame(false);
            }
            else
            {
                MZCheckPoint checkpoint = MZCheckPoint.GetLastCheckPointOf(player);

                if (checkpoint)
                {
                    player.Spawn(checkpoint.transform.position);
                }
                else
                {
                    if(MZSpawnPoint.spawnPoints.Count == 0)
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.LogWarning(this + " could not find any spawnpoints. Please check if this is correct");
                        }

                        player.Spawn(player.startPosition);
                        return;
                    }

                    // Random.Range with int bounds excludes the upper bound, so with 3 points the
                    // index is 0, 1 or 2.
                    Vector3 spawnPoint = MZSpawnPoint.spawnPoints[Random.Range(0, MZSpawnPoint.spawnPoints.Count)].transform.position;
                    player.Spawn(spawnPoint);
                }
            }
        }

        protected override void OnGameStart()
        {
            _gameEnded = false;
            base.OnGameStart();
        }

        protected override void OnGameEnded(bool victorious)
        {
            _gameEnded = true;
            base.OnGameEnded(victorious);
        }
    }
}
