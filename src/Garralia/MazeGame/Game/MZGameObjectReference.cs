/*
 * On Start, registers its GameObject under the name field with the reference manager, creating
 * that manager if none exists; a name that is already taken is rejected.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZGameObjectReference : MonoBehaviour
    {
        #region Fields

        public string name = "refName";

        #endregion Fields

        #region Initialization & Destruction

        void Start()
        {
            MZGameObjectReferenceManager.instance.AddReference(this);
        }

        #endregion Initialization & Destruction
    }
}
