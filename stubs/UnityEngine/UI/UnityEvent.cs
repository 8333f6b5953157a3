// Stand-in for UnityEngine.Events (engine not available here): UnityAction delegates and UnityEvents
// holding runtime listeners, invoked in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke here calls only listeners added by AddListener, unlike Unity, whose UnityEvent.Invoke
    /// also calls the persistent listeners set up in the inspector.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] protected List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(TAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected IEnumerable<TAction> Current
        {
            get { return listeners.ToArray(); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction a in Current) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Current) a(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> a in Current) a(arg0, arg1);
        }
    }
}
