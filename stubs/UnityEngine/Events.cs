// Engine stand-in: UnityEngine.Events (UnityEvent with persistent and runtime listeners).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    // A listener wired in the inspector: copied by Instantiate (its target remapped), switchable by state.
    [Serializable]
    internal sealed class PersistentCall
    {
        public Delegate Action;
        public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
        public bool HasArgument;
        public object Argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_RuntimeCalls = new List<Delegate>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index >= 0 && index < m_PersistentCalls.Count) m_PersistentCalls[index].State = state;
        }

        internal List<Delegate> Runtime => m_RuntimeCalls ??= new List<Delegate>();

        /// <summary>Adds an inspector listener with a fixed argument (Unity's static parameter), copied and rebound by Instantiate.</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) =>
            m_PersistentCalls.Add(new PersistentCall { Action = call, HasArgument = true, Argument = argument });

        internal void AddPersistent(Delegate d) => m_PersistentCalls.Add(new PersistentCall { Action = d });
        internal void AddRuntime(Delegate d) { if (d != null) Runtime.Add(d); }
        internal void RemoveRuntime(Delegate d) => Runtime.RemoveAll(x => x.Equals(d));

        internal void InvokeAll(params object[] args)
        {
            var calls = new List<(Delegate, object[])>();
            foreach (PersistentCall p in m_PersistentCalls)
                if (p.State != UnityEventCallState.Off && p.Action != null) calls.Add((p.Action, p.HasArgument ? new[] { p.Argument } : args));
            foreach (Delegate d in Runtime) calls.Add((d, args));
            foreach (var (d, a) in calls)
            {
                try
                {
                    d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : a);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddRuntime(call);
        public void RemoveListener(UnityAction call) => RemoveRuntime(call);
        /// <summary>Adds a listener as the inspector would wire it (copied by Instantiate).</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddRuntime(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveRuntime(call);
        /// <summary>Adds a listener as the inspector would wire it (copied by Instantiate).</summary>
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
        /// <summary>Adds an argument-less inspector listener (Unity allows wiring methods without the event argument).</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
