/*
 * Chooses a wall mesh for a tile by looking up the tile's wall type in a text table of name=index
 * lines and applying that index through the skinner. Resulting meshes go into a static cache keyed
 * by tile name and wall type, so later tiles with the same pair reuse the mesh instead of
 * re-skinning.
 */
using System.Collections.Generic;
using UnityEngine;
using Garralia.MazeGame.Game.Utils;

namespace Garralia.MazeGame.Maze
{
    [RequireComponent(typeof(MZTile))]
    [RequireComponent(typeof(MZModelSkinner))]
    public class MZWallModelAtlasVisual : MZWallVisual
    {
        public class IndexData
        {
            public int index;
            public string name;
        }

        private class CachedData
        {
            public string wallType;
            public string tileName;
            public Mesh mesh;
        }

        /// <summary>
        /// All instances share this static state. Get does a linear search, and Add does not check
        /// for an existing key, so Get returns the first match.
        /// </summary>
        private class Cache
        {
            private static List<CachedData> _cachedDatas = new List<CachedData>();

            public static CachedData Get(string tileName, string wallType)
            {
                CachedData cachedData = null;
                for( int i=0; i < _cachedDatas.Count; i++ )
                {
                    cachedData = _cachedDatas[i];
                    if( cachedData.tileName == tileName && cachedData.wallType == wallType )
                    {
                        return cachedData;
                    }
                }
                return null;
            }

            public static void Add(string tileName, string wallType, Mesh mesh)
            {
                CachedData cachedData = new CachedData();
                cachedData.tileName = tileName;
                cachedData.wallType = wallType;
                cachedData.mesh = mesh;

                if( Application.isEditor )
                {
                    mesh.name = wallType;
                }

                _cachedDatas.Add(cachedData);
            }

            public static void Clear()
            {
                _cachedDatas = new List<CachedData>();
            }
        }

        public bool cacheable = true;
        public TextAsset indices;

        private MZTile _tile;
        private MZModelSkinner _skinner;

        void Awake()
        {
            _skinner = GetComponent<MZModelSkinner>();
            _tile = GetComponent<MZTile>();
        }

        void Reset()
        {
            _skinner = GetComponent<MZModelSkinner>();
        }

        public override void UpdateVisual()
        {
            // Non-wall tiles keep whatever mesh they have, and nothing is looked up or cached.
            if (!_tile.wall)
            {
                return;
            }

            if (cacheable)
            {
                CachedData cachedData = Cache.Get(_tile.tileName, _tile.wallType.ToString());
                if (cachedData != null)
                {
                    // Assigning the shared mesh reuses the cached object instead of having the
                    // skinner rebuild one.
                    this.GetComponent<MeshFilter>().sharedMesh = cachedData.mesh;
                    return;
                }
            }

            // The table is re-parsed on every uncached call; if no entry names the wall type, the
            // skin is left unchanged and nothing is cached.
            List<IndexData> indexDatas = GetIndicesFromData(indices);
            for (int i = 0; i < indexDatas.Count; i++)
            {
                if (_tile.wallType.ToString() == indexDatas[i].name)
                {
                    _skinner.ResetSkin();
                    _skinner.SetSkin(indexDatas[i].index);

                    if(cacheable)
                    {
                        // The mesh read after skinning is what later cache hits assign to other
                        // tiles.
                        Cache.Add(_tile.tileName, _tile.wallType.ToString(), this.GetComponent<MeshFilter>().mesh);
                    }
                    break;
                }
            }
        }

        void OnDestroy()
        {
            // Destroying any cacheable instance empties the static cache for every instance.
            if( cacheable )
            {
                Cache.Clear();
            }
        }

        /// <summary>
        /// Example: the line "Corner = 3" becomes "Corner=3" and yields name Corner, index 3. A
        /// line without '=' is skipped, parts after a second '=' are ignored, and a non-numeric
        /// index makes int.Parse throw.
        /// </summary>
        public static List<IndexData> GetIndicesFromData(TextAsset textAsset)
        {
            List<IndexData> indexDatas = new List<IndexData>();
            string[] lines = textAsset.text.Replace(" ", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                IndexData indexData = new IndexData();
                string[] pair = lines[i].Split('=');
                if (pair.Length < 2)
                {
                    continue;
                }
                indexData.name = pair[0];
                indexData.index = int.Parse(pair[1]);
                indexDatas.Add(indexData);
            }
            return indexDatas;
        }
    }
}
