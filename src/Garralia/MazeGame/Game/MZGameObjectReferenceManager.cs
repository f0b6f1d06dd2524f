/*
 * Maps string names to GameObjects through one shared manager, which is created on first access if
 * no instance has set itself yet. Entries come from the inspector list, which Awake copies into
 * the dictionary, and from components that register themselves at runtime. Lookups return null for
 * unknown names, and a name already present is logged and not replaced. FindReference lets other
 * components hold only a key and fetch the object lazily, caching it until that object is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    public class MZGameObjectReferenceManager : MonoBehaviour
    {
        #region Fields

        private static MZGameObjectReferenceManager inst;

        public List<ReferenceData> references = new List<ReferenceData>();
        public Dictionary<string, GameObject> referencesDict = new Dictionary<string, GameObject>();

        #endregion Fields

        #region Properties

        public static MZGameObjectReferenceManager instance
        {
            get
            {
                if (inst == null)
                {
                    // AddComponent runs Awake at once, and Awake sets inst itself; the new
                    // object's list is empty, so only runtime registrations fill it.
                    inst = new GameObject("_GOReferenceManager").AddComponent<MZGameObjectReferenceManager>();
                }

                return inst;
            }
        }

        #endregion Properties

        #region Initialization & Destruction

        private void Awake()
        {
            if (inst == null)
            {
                inst = this;

                // Only the kept instance builds the dictionary; a duplicate name in the list is
                // logged, and its first entry wins.
                for (int i = 0; i < references.Count; i++)
                {
                    if (referencesDict.ContainsKey(references[i].name))
                    {
                        Debug.LogError(string.Format("{0}:Awake() - A reference with name '{1}' already exists ({2}).", this, references[i].name, references[i].gameObject.name));
                    }
                    else
                    {
                        referencesDict.Add(references[i].name, references[i].gameObject);
                    }
                }
            }
            else if (inst != this)
            {
                // The list entries of a second manager are never merged into the kept one.
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // Clearing inst lets the getter create a fresh, empty manager on the next access.
            if (inst == this)
            {
                inst = null;
            }
        }

        #endregion Initialization & Destruction

        #region Methods (Interface)

        /// <summary>
        /// An unknown name returns null instead of throwing, so callers test the result.
        /// </summary>
        public GameObject GetReference(string name)
        {
            if (referencesDict.ContainsKey(name))
            {
                return referencesDict[name];
            }

            return null;
        }

        public void AddReference(MZGameObjectReference reference)
        {
            // The GameObject is tested with Unity's implicit bool, so an entry whose object was
            // destroyed counts as absent and is overwritten below.
            if (GetReference(reference.name))
            {
                Debug.LogError(string.Format("{0}:AddReference() - Trying to add a new reference named '{1}' but a reference with the same name already exists.", this, reference.name));
                return;
            }

            referencesDict[reference.name] = reference.gameObject;
        }

        #endregion Methods (Interface)

        #region Nested Types

        [System.Serializable]
        public class FindReference
        {
            public bool use = false;
            public string key = "refKey";

            private GameObject _reference;

            public GameObject reference
            {
                get
                {
                    // Unity's bool test also treats a destroyed object as missing, so a stale
                    // cache is looked up again; a null result is looked up again on every access.
                    if (!_reference)
                    {
                        RetrieveReference();
                    }

                    return _reference;
                }
            }

            private void RetrieveReference()
            {
                _reference = MZGameObjectReferenceManager.instance.GetReference(key);
            }
        }

        [System.Serializable]
        public class ReferenceData
        {
            public string name;
            public GameObject gameObject;
        }

        #endregion Nested Types
    }
}
