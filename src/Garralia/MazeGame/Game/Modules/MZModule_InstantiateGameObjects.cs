/*
 * When signalled, spawns a copy of each assigned prefab with no rotation, skipping empty slots;
 * the sender is ignored.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game.Modules
{
	public class MZModule_InstantiateGameObjects : MZModule_Base
	{
		
		public GameObject[] gameObjects;
		
		#region implemented abstract members of MZModule_Base
		public override void OnSignal (MonoBehaviour sender)
		{
			// The position is read once, so every copy appears at this object's position at signal
			// time.
			Vector3 position = transform.position;
			for (int i = 0; i < gameObjects.Length; i++)
			{
				if(gameObjects[i])
				{
					GameObject.Instantiate(gameObjects[i], position, Quaternion.identity);
				}
			}
		}

		#endregion
		
		#region Debug
		public override string ToString ()
		{
			return string.Format ("[{0}] gameObjects.Length:{1}", this.GetType().Name, gameObjects.Length);
		}
		#endregion
	}
}
