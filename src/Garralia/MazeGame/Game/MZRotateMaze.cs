/*
 * Sets this object's rotation from stored Euler angles whenever maze generation finishes, and
 * removes its static event subscription when destroyed.
 */
using UnityEngine;

using Garralia.MazeGame.Maze;

namespace Garralia.MazeGame.Game
{
	public class MZRotateMaze : MonoBehaviour {

		public Vector3 eulerangle;
		
		void Awake()
		{
			MZMazeGenerator.MazeGenerationFinished += OnMazeGenerated;
		}
		
		void OnMazeGenerated()
		{
			transform.rotation = Quaternion.Euler(eulerangle);
		}
		
		void OnDestroy()
		{
			MZMazeGenerator.MazeGenerationFinished -= OnMazeGenerated;
		}
	}

}
