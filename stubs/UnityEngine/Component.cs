// Stand-in for the Unity engine (not the engine): Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started, enableSent;

        internal virtual void Attach(GameObject go) { owner = go; base.name = go.name; }
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public new string name { get => owner != null && !owner.destroyed ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        internal virtual bool IsEnabled => true;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        // Hooks for the stand-in's own components (audio, video, navigation...).
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && owner.activeInHierarchy && !World.loading) World.EnabledChanged(this, value);
            }
        }
        internal override bool IsEnabled => isEnabled;
        internal void SetEnabledRaw(bool value) => isEnabled = value;
        public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.MoveNext();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) => World.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => World.CancelInvoke(this, methodName);
    }
}
