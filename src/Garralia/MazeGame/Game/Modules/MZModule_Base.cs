/*
 * Base class for modules that react to a signal. Subclasses must implement OnSignal, may report a
 * duration (zero by default), and print as their type name in brackets.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game.Modules
{
	public abstract class MZModule_Base : MonoBehaviour
	{	
		
		#region Main methods 
		protected virtual void Start()
		{
		}
		
		public abstract void OnSignal(MonoBehaviour sender);
		#endregion
		
		#region Optional methods
		
		public virtual float GetDuration()
		{
			return 0.0f;
		}
		#endregion
		
		#region Debug
		public override string ToString ()
		{
			return string.Format ("[{0}]", this.GetType().Name);
		}
		#endregion
	}	
}
