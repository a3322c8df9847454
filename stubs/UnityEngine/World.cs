// Stand-in for the Unity engine (not the engine): the world of live objects, the message lifecycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> componentsInOrder = new List<Component>();
        static List<Component> pendingLifecycle = new List<Component>();
        static List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static List<Invocation> invokes = new List<Invocation>();
        internal static bool loading, buildingPrefab, cloning;
        internal static int exceptionCount;
        internal static List<string> log = new List<string>();

        class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }

        // Everything of the old world reads as destroyed, so statics that keep objects see null.
        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            componentsInOrder = new List<Component>();
            pendingLifecycle = new List<Component>();
            pendingDestroys = new List<(Object, float)>();
            invokes = new List<Invocation>();
            loading = buildingPrefab = false;
            exceptionCount = 0;
            log = new List<string>();
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToList();

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive, bool includeAssets)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.destroyed || (!includeAssets && go.IsAsset)) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // A component was added: it gets the engine's deserialised defaults while a scene or prefab is built,
        // Awake/OnEnable now when its object is active, or on first activation.
        internal static void ComponentAdded(Component c)
        {
            if (!cloning && (loading || buildingPrefab || c.gameObject.IsAsset)) Serialization.ApplyDefaults(c);
            componentsInOrder.Add(c);
            if (loading) { pendingLifecycle.Add(c); return; }
            if (!cloning && c.gameObject.activeInHierarchy) AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (c.IsEnabled && !c.enableSent && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableSent = true;
                Guard(c.EngineEnable);
                Messages.Send(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            Guard(c.EngineDisable);
            Messages.Send(c, "OnDisable");
        }

        static IEnumerable<Component> HierarchyComponents(GameObject go)
        {
            foreach (Component c in go.components.ToList()) yield return c;
            foreach (Transform child in go.transform.children.ToList())
                foreach (Component c in HierarchyComponents(child.gameObject)) yield return c;
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            if (loading || cloning) return;
            foreach (Component c in HierarchyComponents(go))
                if (c.gameObject.activeInHierarchy) AwakeAndEnable(c);
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in HierarchyComponents(go))
            {
                if (!c.gameObject.activeInHierarchy) continue;
                if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToList()) co.Stop();
                Disable(c);
            }
        }

        internal static void ActiveMaybeChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive && !now)
            {
                foreach (Component c in HierarchyComponents(go))
                {
                    if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToList()) co.Stop();
                    Disable(c);
                }
            }
            else if (!wasActive && now) ActivateHierarchy(go);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) AwakeAndEnable(b); else Disable(b);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform passed here destroys its whole GameObject in this stub, unlike Unity,
            // which refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.gameObject.activeInHierarchy) Disable(c);
            if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToList()) co.Stop();
            if (c.awoken) Messages.Send(c, "OnDestroy");
            Guard(c.EngineDestroy);
            c.destroyed = true;
            componentsInOrder.Remove(c);
            invokes.RemoveAll(i => i.target == c);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
            => invokes.Add(new Invocation { target = mb, method = method, at = Time.time + delay, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method)
            => invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static bool Runs(Component c) => !c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy;

        // Builds a scene: the builder runs while loading, then every new component gets Awake/OnEnable.
        internal static void Build(Action builder)
        {
            loading = true;
            try { builder?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loading = false; }
            var batch = pendingLifecycle.ToList();
            pendingLifecycle.Clear();
            foreach (Component c in batch)
                if (!c.destroyed && c.gameObject.activeInHierarchy) AwakeAndEnable(c);
        }

        internal static void UnloadAllButKept()
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad && !go.IsAsset) DestroyNow(go);
            pendingDestroys.RemoveAll(d => d.obj.destroyed);
        }

        // One frame, in the engine's order.
        internal static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();
            while (Time.TakeFixedStep())
            {
                foreach (Component c in componentsInOrder.ToList())
                    if (c is MonoBehaviour && c.started && Runs(c)) Messages.Send(c, "FixedUpdate");
                Guard(() => Physics.Simulate(Time.fixedDeltaTime));
                RunCoroutines(Phase.Fixed);
                Time.EndFixedStep();
            }
            // Components enabled by the fixed steps (physics messages) start before this frame's Update.
            RunStarts();
            foreach (Component c in componentsInOrder.ToList())
            {
                if (!Runs(c)) continue;
                if (c is MonoBehaviour) { if (c.started) Messages.Send(c, "Update"); }
                else Guard(c.EngineUpdate);
            }
            RunInvokes();
            RunCoroutines(Phase.Update);
            foreach (Component c in componentsInOrder.ToList())
                if (c is MonoBehaviour && c.started && Runs(c)) Messages.Send(c, "LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            foreach (var d in pendingDestroys.ToList())
                if (d.at <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
            Screen.ApplyPending();
            SceneManager.DoPendingLoad();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (Component c in componentsInOrder.ToList())
            {
                if (c.started || !Runs(c) || !c.enableSent) continue;
                c.started = true;
                Messages.Send(c, "Start");
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || inv.at > Time.time) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                Messages.Send(inv.target, inv.method);
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Component c in componentsInOrder.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (!co.done && co.Ready(phase)) co.MoveNext();
            }
        }
    }

    // Finds and calls the engine's messages by name, as the engine does: any access level, base classes too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            cache[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            object result;
            try
            {
                var ps = m.GetParameters();
                result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }
    }
}
