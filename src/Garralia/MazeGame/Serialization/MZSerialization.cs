using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Garralia.MazeGame.Serialization
{
    /// <summary>
    /// Writes chosen nested objects' plain public fields into nested dictionaries and sets them back.
    /// </summary>
    public static class MZSerialization
    {
        private const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;

#region Serialize
        /// <summary>
        /// For each path, e.g. "timer.update", writes the plain fields (numbers, bools, strings,
        /// enums by name, arrays of those) of the object at that path to result["timer"]["update"],
        /// and its nested [Serializable] plain objects into nested dictionaries the same way.
        /// </summary>
        public static Dictionary<string, object> Serialize(object root, params string[] paths)
        {
            var result = new Dictionary<string, object>();

            foreach (string path in paths)
            {
                object obj = GetValue(root, path);

                Dictionary<string, object> dict = result;
                foreach (string name in path.Split('.'))
                {
                    if (!dict.ContainsKey(name))
                    {
                        dict[name] = new Dictionary<string, object>();
                    }
                    dict = (Dictionary<string, object>)dict[name];
                }

                Write(root, obj, dict);
            }

            return result;
        }

        private static void Write(object root, object obj, Dictionary<string, object> dict)
        {
            foreach (FieldInfo field in obj.GetType().GetFields(Flags))
            {
                var condition = field.GetCustomAttribute<MZSerializeFieldIfTrueAttribute>();
                if (condition != null && !(bool)GetValue(root, condition.path))
                {
                    continue;
                }

                object value = field.GetValue(obj);
                if (IsPlain(field.FieldType))
                {
                    dict[field.Name] = field.FieldType.IsEnum ? value.ToString() : value;
                }
                else if (value != null && IsPlainObject(field.FieldType))
                {
                    if (!dict.ContainsKey(field.Name))
                    {
                        dict[field.Name] = new Dictionary<string, object>();
                    }
                    Write(root, value, (Dictionary<string, object>)dict[field.Name]);
                }
            }
        }

        private static object GetValue(object root, string path)
        {
            object obj = root;
            foreach (string name in path.Split('.'))
            {
                obj = obj.GetType().GetField(name, Flags).GetValue(obj);
            }
            return obj;
        }

        private static bool IsPlain(Type type)
        {
            if (type.IsArray)
            {
                return IsPlain(type.GetElementType());
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        private static bool IsPlainObject(Type type)
        {
            return type.IsClass && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(UnityEngine.Object).IsAssignableFrom(type);
        }
#endregion

#region Deserialize
        /// <summary>
        /// Sets the fields of root named by the keys; nested dictionaries go into the nested
        /// objects. Keys that name no public field are skipped.
        /// </summary>
        public static void Deserialize(Dictionary<string, object> dict, object root)
        {
            foreach (KeyValuePair<string, object> pair in dict)
            {
                FieldInfo field = root.GetType().GetField(pair.Key, Flags);
                if (field == null)
                {
                    continue;
                }

                var nested = pair.Value as Dictionary<string, object>;
                if (nested != null)
                {
                    object child = field.GetValue(root);
                    if (child == null)
                    {
                        child = Activator.CreateInstance(field.FieldType);
                        field.SetValue(root, child);
                    }
                    Deserialize(nested, child);
                }
                else
                {
                    field.SetValue(root, ConvertValue(pair.Value, field.FieldType));
                }
            }
        }

        /// <summary>
        /// Converts a saved value (long, double, string, bool, List&lt;object&gt; or array) to the
        /// field's type; enums may be saved by name or by number.
        /// </summary>
        private static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }
            if (type.IsEnum)
            {
                if (value is string)
                {
                    return Enum.Parse(type, (string)value);
                }
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type.IsArray)
            {
                var list = (IList)value;
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    array.SetValue(ConvertValue(list[i], elementType), i);
                }
                return array;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
#endregion
    }
}
