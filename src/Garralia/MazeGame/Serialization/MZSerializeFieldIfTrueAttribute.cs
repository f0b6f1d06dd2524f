using System;

namespace Garralia.MazeGame.Serialization
{
    /// <summary>
    /// The field is serialized only while the bool at path (field names from the serialized root,
    /// e.g. "timer.saveTimeInSeconds") is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MZSerializeFieldIfTrueAttribute : Attribute
    {
        public string path;

        public MZSerializeFieldIfTrueAttribute(string path)
        {
            this.path = path;
        }
    }
}
