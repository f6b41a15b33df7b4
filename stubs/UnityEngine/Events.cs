// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call stored as the inspector stores it: target object, method, optional fixed argument.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public object staticTarget;
        public MethodInfo method;
        public bool hasArgument;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> runtimeCalls = new List<Delegate>();

        private List<Delegate> Calls { get { return runtimeCalls ?? (runtimeCalls = new List<Delegate>()); } }

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }

        /// <summary>Host side: wires a call as a scene file would (it survives Instantiate, its target remapped into the clone).</summary>
        public void AddPersistentListener(Delegate call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = call.Target as Object, staticTarget = call.Target is Object ? null : call.Target, method = call.Method });
        }

        /// <summary>Host side: a persistent call with a fixed argument (as the inspector's int/float/string/bool/Object argument).</summary>
        public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = call.Target as Object, staticTarget = call.Target is Object ? null : call.Target, method = call.Method, hasArgument = true, argument = argument });
        }

        /// <summary>Runs the persistent calls; the subclass then runs the runtime listeners it returns.</summary>
        protected List<Delegate> InvokePersistent(object[] args)
        {
            foreach (PersistentCall p in m_PersistentCalls.ToList())
            {
                if ((object)p.target != null && p.target.destroyed) continue;
                object target = (object)p.target ?? p.staticTarget;
                if (target == null && !p.method.IsStatic) continue;
                object[] callArgs = p.hasArgument ? new[] { p.argument } : p.method.GetParameters().Length == 0 ? null : args;
                try { p.method.Invoke(target, callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
            return Calls.ToList();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void AddPersistentListener(UnityAction call) { base.AddPersistentListener(call); }
        public void Invoke() { foreach (Delegate d in InvokePersistent(new object[0])) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { base.AddPersistentListener(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in InvokePersistent(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0); }
    }
}
