// Stand-in for the Unity 4 engine: the serializer's defaults for a new script's fields (no field it keeps is ever null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializerDefaults
    {
        /// <summary>Public or [SerializeField] instance fields of the script and its bases, as the serializer sees them.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized)
                        yield return f;
        }

        /// <summary>Null strings, arrays and lists become empty; a null GUIStyle becomes a style named after its field, so a control can be found by it.</summary>
        public static void Apply(Component c)
        {
            foreach (var f in Fields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = f.Name });
            }
        }
    }
}
