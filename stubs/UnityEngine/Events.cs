// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates, UnityEvent with persistent (Inspector-wired) and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Instantiate copies the persistent listeners only, as Unity does.
        readonly List<Delegate> persistent = new List<Delegate>();
        [NonSerialized] readonly List<Delegate> runtime = new List<Delegate>();

        protected void AddCall(Delegate call, bool isPersistent) { (isPersistent ? persistent : runtime).Add(call); }
        protected void RemoveCall(Delegate call) { runtime.RemoveAll(c => c.Equals(call)); }
        // Persistent listeners run first, then runtime ones; a snapshot, so listeners may change the lists while running.
        protected Delegate[] Calls()
        {
            var calls = new Delegate[persistent.Count + runtime.Count];
            persistent.CopyTo(calls, 0);
            runtime.CopyTo(calls, persistent.Count);
            return calls;
        }
        public void RemoveAllListeners() { runtime.Clear(); }
        public int GetPersistentEventCount() { return persistent.Count; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call, false); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        /// <summary>
        /// Stub only: Unity's UnityEvent has no public method like this. There, persistent
        /// listeners come from serialized Inspector data or from the editor-only UnityEventTools.
        /// Here they are kept as plain delegates rather than serialized calls.
        /// </summary>
        public void AddPersistentListener(UnityAction call) { AddCall(call, true); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call, false); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddCall(call, true); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call, false); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0, T1> call) { AddCall(call, true); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call, false); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0, T1, T2> call) { AddCall(call, true); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
    }
}
