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
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);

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

        public bool useGUILayout { get; set; } = true;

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
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.root == routine) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) => World.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => World.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => World.CancelInvoke(this, methodName);
        public bool IsInvoking() => World.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => World.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
