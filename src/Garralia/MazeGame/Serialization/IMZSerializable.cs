/*
 * Contract for objects that serialize to a string plus a key-value dictionary and restore
 * themselves from such a dictionary.
 */
using System.Collections.Generic;

namespace Garralia.MazeGame.Serialization
{
	public interface IMZSerializable
	{
		string Serialize(out Dictionary<string,object> outDict);
		void Deserialize(Dictionary<string,object> inDict);
	}
}
