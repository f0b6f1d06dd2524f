using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Garralia.MazeGame.Serialization;

namespace Garralia.MazeGame.Maze
{
    /// <summary>
    /// Picks one saved maze (a JSON TextAsset) under Resources/resourcesFolder at random and hands
    /// it to the MZMazeGenerator on this object, with its saved objects and IMZSerializable data
    /// applied before MazeGenerationFinished is raised.
    /// </summary>
    public class MZMazeLoader : MonoBehaviour
    {
#region Fields
        public string resourcesFolder;
#endregion

#region Methods
        private void Start()
        {
            TextAsset[] assets = Resources.LoadAll<TextAsset>(resourcesFolder);
            TextAsset asset = assets[UnityEngine.Random.Range(0, assets.Length)];
            Dictionary<string, object> data = Parse(asset.text);

            MZMazeGenerator generator = GetComponent<MZMazeGenerator>();
            generator.Build(ToMaze(data), () => ApplySavedData(generator, data));
        }

        /// <summary>
        /// Each "objects" entry goes to the MZSerializableObject of its type on the tile at its x,
        /// y; then the whole dictionary goes to every IMZSerializable in the scene.
        /// </summary>
        private static void ApplySavedData(MZMazeGenerator generator, Dictionary<string, object> data)
        {
            if (data.ContainsKey("objects"))
            {
                foreach (object item in (List<object>)data["objects"])
                {
                    var entry = (Dictionary<string, object>)item;
                    GameObject tile = generator.tiles[Convert.ToInt32(entry["x"]), Convert.ToInt32(entry["y"])];
                    foreach (MZSerializableObject serializable in tile.GetComponentsInChildren<MZSerializableObject>())
                    {
                        if (serializable.GetType().Name == (string)entry["type"])
                        {
                            serializable.Parse(entry);
                        }
                    }
                }
            }

            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour is IMZSerializable)
                {
                    ((IMZSerializable)behaviour).Deserialize(data);
                }
            }
        }

        /// <summary>
        /// A saved maze: "width", "height" and "cells", one string per row y with a digit per
        /// cell x.
        /// </summary>
        public static MZMaze ToMaze(Dictionary<string, object> data)
        {
            int width = Convert.ToInt32(data["width"]);
            int height = Convert.ToInt32(data["height"]);
            var rows = (List<object>)data["cells"];
            int[,] cells = new int[width, height];

            for (int y = 0; y < height; y++)
            {
                string row = (string)rows[y];
                for (int x = 0; x < width; x++)
                {
                    cells[x, y] = row[x] - '0';
                }
            }

            return new MZMaze(cells, width, height);
        }

        /// <summary>
        /// Reads JSON into Dictionary&lt;string, object&gt; and List&lt;object&gt;, with whole
        /// numbers as long, other numbers as double, and strings, bools and null as they are.
        /// </summary>
        public static Dictionary<string, object> Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return (Dictionary<string, object>)ToObject(document.RootElement);
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dict[property.Name] = ToObject(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole)) { return whole; }
                    return element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
#endregion
    }
}
