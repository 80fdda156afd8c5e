// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with persistent calls and runtime listeners;
// UnityEditor's UnityEventTools, which wires a persistent call as the inspector does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> _listeners;

        // The calls wired in the inspector: part of the object's data, so a copy (Instantiate) keeps them; they run first.
        private List<Delegate> _persistentCalls;

        protected List<Delegate> Listeners => _listeners ??= new List<Delegate>();

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        protected void Add(Delegate listener)
        {
            if (listener != null)
            {
                Listeners.Add(listener);
            }
        }

        internal void AddPersistent(Delegate call)
        {
            (_persistentCalls ??= new List<Delegate>()).Add(call);
        }

        protected void Remove(Delegate listener)
        {
            int index = Listeners.LastIndexOf(listener);
            if (index >= 0)
            {
                Listeners.RemoveAt(index);
            }
        }

        // Persistent calls, then listeners in the order they were added; one that throws is logged and the rest still run.
        protected void Raise(Action<Delegate> call)
        {
            foreach (Delegate listener in (_persistentCalls ?? new List<Delegate>()).Concat(Listeners).ToArray())
            {
                try
                {
                    call(listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Raise(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Raise(d => ((UnityAction<T0>)d)(arg0));
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEngine.Events.UnityEvent<T0> unityEvent, UnityEngine.Events.UnityAction<T0> call)
        {
            unityEvent.AddPersistent(call);
        }
    }
}
