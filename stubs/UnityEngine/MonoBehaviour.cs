// Stand-in for the Unity 4 engine: MonoBehaviour (script base class with coroutines and Invoke).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

        internal void EnsureAwake()
        {
            if (awoken) return;
            awoken = true;
            Messages.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName);
            // A name with no matching method makes m null and throws NullReferenceException here,
            // where Unity logs an error that the coroutine couldn't be started.
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.Stop(methodName)); }
        public void StopAllCoroutines() { coroutines.RemoveAll(c => c.Stop(null)); }

        /// <summary>
        /// When it comes due, an Invoke whose method does not exist is dropped without a word
        /// because Send returns false, whereas Unity logs an error that the method couldn't be
        /// called.
        /// </summary>
        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Value == methodName); }
        public void CancelInvoke() { invokes.Clear(); }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.Value == methodName); }

        public static void print(object message) { Debug.Log(message); }

        /// <summary>One frame of this behaviour's coroutines and due Invokes.</summary>
        internal void Tick()
        {
            foreach (var c in coroutines.ToArray())
                if (c.ReadyToResume()) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
                if (inv.Key <= Time.time && invokes.Remove(inv))
                    Messages.Send(this, inv.Value);
        }
    }
}
