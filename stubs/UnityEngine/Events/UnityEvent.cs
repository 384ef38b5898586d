// Stand-in for UnityEngine.Events (Unity engine): UnityEvent(s) with runtime listeners, UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> m_Calls;
        protected void Add(Delegate call) => (m_Calls ??= new List<Delegate>()).Add(call);
        protected void Remove(Delegate call) => m_Calls?.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => m_Calls?.Clear();
        // A snapshot: listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] Calls => m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
}
