/*
 * Keeps a static list of spawn points: each one adds itself in Awake, at most once, and removes
 * itself when destroyed, so the list holds only existing spawn points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZSpawnPoint : MonoBehaviour
    {
        #region Fields
        public static List<MZSpawnPoint> spawnPoints = new List<MZSpawnPoint>();
#endregion

#region Methods
        private void Awake()
        {
            AddSelf();
        }

        private void OnDestroy()
        {
            RemoveSelf();
        }

        private void AddSelf() { if (!spawnPoints.Contains(this)) { spawnPoints.Add(this); } }
        private void RemoveSelf() { spawnPoints.Remove(this); }
#endregion
    }
}
