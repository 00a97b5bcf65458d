// Stand-in for the Unity 4 engine: the message dispatch that finds Awake, Update, OnGUI and the rest by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var candidate in t.GetMethods(Flags))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethod)
                    {
                        m = candidate;
                        if (candidate.GetParameters().Length == 0) break;
                    }
            cache[key] = m;
            return m;
        }

        public static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        /// <summary>Calls the named message on the component; false when it has none. A thrown exception is logged, as the engine does.</summary>
        public static bool Send(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return false;
            Invoke(c, m, arg);
            return true;
        }

        public static object Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                var routine = result as System.Collections.IEnumerator;
                var mb = c as MonoBehaviour;
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update included. Unity runs only some messages, such as Start, that way and
                // reports an error for an Update coroutine.
                if (routine != null && mb != null) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.ToString());
                return null;
            }
        }
    }
}
