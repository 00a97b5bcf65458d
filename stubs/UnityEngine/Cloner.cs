// Stand-in for the Unity 4 engine: what Instantiate does (copies a GameObject with its children and components; references inside the copy point into the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static bool Cloning;

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var comp = original as Component;
            var go = comp != null ? comp.gameObject : original as GameObject;
            // Any other object throws here, unlike Unity, whose Instantiate also copies assets
            // such as materials or scriptable objects.
            if (go == null) throw new ArgumentException("Instantiate: only GameObjects and components are copied here");
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Cloning = true;
            try
            {
                copy = CopyObject(go.transform, null, map);
            }
            finally
            {
                Cloning = false;
            }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            copy.name = go.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var g in map.Values.OfType<GameObject>()) g.live = true;
            Host.Activated(copy);
            return comp != null ? map[comp] : copy;
        }

        static GameObject CopyObject(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = source.gameObject;
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            if (!g.activeSelf) copy.SetActive(false);
            map[g] = copy;
            map[source] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.localPosition;
            copy.transform.localRotation = source.localRotation;
            copy.transform.localScale = source.localScale;
            foreach (var c in g.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in source.children)
                CopyObject(child, copy.transform, map);
            return copy;
        }

        /// <summary>Scripts keep their serialized fields (other fields start from their initialisers); engine components keep all their state.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            var fields = from is MonoBehaviour ? SerializerDefaults.Fields(from.GetType()) : AllFields(from.GetType());
            foreach (var f in fields)
                f.SetValue(to, Remap(f.GetValue(from), map));
            var b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabledRaw = b.enabledRaw;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) yield return f;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object mapped;
            if (obj != null) return map.TryGetValue(obj, out mapped) ? mapped : obj;
            var array = value as Array;
            if (array != null)
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(result.GetValue(i), map), i);
                return result;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) result.Add(Remap(item, map));
                return result;
            }
            return value;
        }
    }
}
