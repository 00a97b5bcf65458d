// Stand-in for the Unity 4 engine: Coroutine (an iterator resumed by the frame loop).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        readonly string methodName;
        object waitingOn;
        float resumeAt;
        int resumeFrame;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            c.Resume();
            if (!c.done) owner.coroutines.Add(c);
            return c;
        }

        internal bool Stop(string name)
        {
            if (name != null && name != methodName) return false;
            done = true;
            return true;
        }

        internal bool ReadyToResume()
        {
            if (done || Time.frameCount < resumeFrame) return false;
            var www = waitingOn as WWW;
            var co = waitingOn as Coroutine;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
            if (www != null) return www.isDone;
            if (co != null) return co.done;
            // Every other yielded object resumes on the next frame, so a wait for the end of the
            // frame also waits a frame here, unlike Unity, which resumes it at the end of the same
            // frame.
            return true;
        }

        /// <summary>Runs the routine up to its next yield; a yielded iterator runs nested.</summary>
        internal void Resume()
        {
            while (stack.Count > 0)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex.ToString());
                    stack.Clear();
                    break;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = stack.Peek().Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                resumeFrame = Time.frameCount + 1;
                var wait = current as WaitForSeconds;
                if (wait != null) resumeAt = Time.time + wait.seconds;
                return;
            }
            done = true;
        }
    }
}
