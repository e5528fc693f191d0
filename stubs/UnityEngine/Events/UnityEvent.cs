// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0>,
// which keep runtime listeners and call them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // The target is kept beside the delegate so that Instantiate, which points references inside
        // a copied hierarchy at the copies, makes a copied event call the copied component, as
        // Unity's persistent calls do.
        sealed class Listener
        {
            internal object target;
            internal Delegate call;

            internal Delegate Bound()
            {
                if (!ReferenceEquals(call.Target, target))
                    call = Delegate.CreateDelegate(call.GetType(), target, call.Method);
                return call;
            }
        }

        readonly List<Listener> listeners = new List<Listener>();

        protected void Add(Delegate call) { listeners.Add(new Listener { target = call.Target, call = call }); }

        // A listener added while the event runs is called from the next Invoke.
        protected Delegate[] Snapshot() { return listeners.ConvertAll(l => l.Bound()).ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
