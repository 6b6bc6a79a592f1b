// Stand-in for UnityEngine.Events (UnityEvent/UnityAction): listener lists invoked in order, copied before each call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only listeners added from code are kept and invoked in this stub, unlike Unity, which
        /// also invokes the persistent listeners set in the Inspector.
        /// </summary>
        protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate d)
        {
            if (d != null)
                listeners.Add(d);
        }

        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (var d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
