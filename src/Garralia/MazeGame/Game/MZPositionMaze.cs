/*
 * Moves this object to a fixed position each time maze generation finishes, subscribing in Awake
 * and leaving the static event in OnDestroy.
 */
using UnityEngine;

using Garralia.MazeGame.Maze;

namespace Garralia.MazeGame.Game
{
	public class MZPositionMaze : MonoBehaviour {
		
		public Vector3 position;
		
		void Awake()
		{
			MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
		}
		
		void OnMazeGenerated()
		{
			transform.position = position;
		}
		
		void OnDestroy()
		{
			MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
		}
	}

}
