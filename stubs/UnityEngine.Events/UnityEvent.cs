// Stand-in for the Unity engine (not the engine): UnityEvent and UnityAction, with runtime listeners only (persistent ones are not modelled).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) calls.Add(call); }
        public void RemoveAllListeners() => calls.Clear();

        // A snapshot, so listeners added or removed during Invoke count from the next one; a listener whose
        // target is a destroyed UnityEngine.Object is skipped, as the engine does.
        internal IEnumerable<T> Listeners<T>() where T : Delegate
        {
            foreach (Delegate call in calls.ToArray())
                if (!(call.Target is Object target) || target != null) yield return (T)call;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction call in Listeners<UnityAction>()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Listeners<UnityAction<T0>>()) call(arg0); }
    }

    // Instantiate copies an engine component's fields as they are; this gives the copy its own event
    // (runtime listeners are not copied, as in the engine).
    internal struct PerComponent<T> where T : class, new()
    {
        object owner;
        T value;
        internal T For(object component)
        {
            if (owner != component) { owner = component; value = new T(); }
            return value;
        }
    }
}
