// Stand-in for the Unity engine (coroutines, yield instructions, Invoke timers): the scheduler the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Root = routine;
            MethodName = methodName;
            stack.Push(routine);
        }
    }

    internal static class Scheduler
    {
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        internal static bool inEndOfFrame;

        private sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
            public bool cancelled;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine until its next wait.</summary>
        private static void Step(Coroutine co)
        {
            co.waitingFor = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                if (co.owner.destroyed) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        co.resumeFrame = Time.frameCount + 1;
                        co.resumeTime = 0f;
                        return;
                    case WaitForSeconds w:
                        co.resumeFrame = Time.frameCount + 1;
                        co.resumeTime = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        if (inEndOfFrame) co.resumeFrame = Time.frameCount + 1;
                        else co.resumeFrame = Time.frameCount;
                        co.endOfFrame = true;
                        return;
                    case Coroutine nested:
                        if (nested.done) continue;
                        co.waitingFor = nested;
                        return;
                    case IEnumerator inner:
                        co.stack.Push(inner);
                        continue;
                    default:
                        co.resumeFrame = Time.frameCount + 1;
                        co.resumeTime = 0f;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiter in coroutines.Where(c => c.waitingFor == co).ToList())
                if (!waiter.done) Step(waiter);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
                Finish(co);
        }

        /// <summary>Resumes the coroutines due this frame (after Update, or at the end of the frame).</summary>
        internal static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            try
            {
                foreach (Coroutine co in coroutines.ToList())
                {
                    if (co.done || co.waitingFor != null || co.endOfFrame != endOfFrame) continue;
                    if (co.resumeFrame > Time.frameCount || Time.time + 1E-05f < co.resumeTime) continue;
                    // A coroutine whose object is not live is only skipped here, so it carries on
                    // once the object is live again. Unity instead stops all coroutines of a game
                    // object for good when that object is deactivated.
                    if (co.owner.owner == null || !co.owner.owner.IsLive) continue;
                    Step(co);
                }
            }
            finally { inEndOfFrame = false; }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Engine.FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeTimer { owner = owner, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeTimer t in invokes)
                if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
            invokes.RemoveAll(t => t.cancelled);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.OrderBy(i => i.time).ToList())
            {
                if (t.cancelled || t.time > Time.time + 1E-05f) continue;
                if (t.owner.destroyed) { t.cancelled = true; continue; }
                if (t.repeat > 0f) t.time += t.repeat;
                else t.cancelled = true;
                MethodInfo m = Engine.FindMethod(t.owner.GetType(), t.method, 0);
                if (m != null) Engine.Call(t.owner, m, null);
            }
            invokes.RemoveAll(t => t.cancelled);
        }

        internal static void Clear()
        {
            coroutines.Clear();
            invokes.Clear();
            inEndOfFrame = false;
        }
    }
}
