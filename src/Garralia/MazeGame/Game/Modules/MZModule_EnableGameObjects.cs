/*
 * When signalled, sets the active state of the listed objects, and of the objects found through
 * the reference entries, to the enable flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garralia.MazeGame.Game.Modules
{
	public class MZModule_EnableGameObjects : MZModule_Base
	{
		
		public bool enable = true;
		public GameObject[] gameObjects;
		public MZGameObjectReferenceManager.FindReference[] gameObjectReferences;
		
		#region implemented abstract members of MZModule_Base
		public override void OnSignal (MonoBehaviour sender)
		{
			// Merges the direct objects and the resolved references into one list. The Unity
			// boolean check below skips null or destroyed entries. The sender is ignored.
			List<GameObject> allGameObjects = new List<GameObject>(gameObjects);
			for(int i = 0; i < gameObjectReferences.Length; i++)
			{
				allGameObjects.Add(gameObjectReferences[i].reference);
			}
			for (int i = 0; i < allGameObjects.Count; i++)
			{
				if (allGameObjects[i])
				{
					allGameObjects[i].SetActive(enable);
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
