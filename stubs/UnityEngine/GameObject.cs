// Stand-in for the Unity engine (not the engine): GameObject, its components, tags, layers and activation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool selfActive = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        internal Scene ownerScene;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownerScene = SceneManager.GetActiveScene();
            isAsset = World.buildingPrefab;
            bool rect = components.Any(t => t == typeof(RectTransform));
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.Attach(this);
            this.components.Add(transformComponent);
            World.Register(this);
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform => transformComponent;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && !IsAsset
            && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transformComponent.root.gameObject.isAsset;
        /// <summary>
        /// Any string is stored as the tag here and null becomes "Untagged"; Unity instead throws
        /// when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value ?? "Untagged"; }
        /// <summary>
        /// Any integer is stored here, while Unity only accepts layers 0 to 31 and logs an error
        /// for anything else.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => keptOnLoad || transformComponent.root.gameObject.keptOnLoad ? Scene.DontDestroyOnLoadScene : ownerScene;
        public bool CompareTag(string tag) => objectTag == tag;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool wasActive = activeInHierarchy;
            if (!value) { World.DeactivateHierarchy(this); selfActive = false; }
            else
            {
                selfActive = true;
                if (!wasActive && activeInHierarchy) World.ActivateHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transformComponent;
            if (type == typeof(RectTransform))
            {
                if (transformComponent is RectTransform r) return r;
                var rect = new RectTransform();
                transformComponent.ReplaceWith(rect);
                components[components.IndexOf(transformComponent)] = rect;
                transformComponent = rect;
                return rect;
            }
            // Only the first type of each RequireComponent attribute is added here, while Unity
            // adds every type the attribute names. DisallowMultipleComponent is not checked
            // either, so a duplicate is always added where Unity refuses it.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && !req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            return AddComponentRaw(type);
        }
        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            World.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transformComponent, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.IsAsset) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = transformComponent; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// Only an exact name matches here. Unity's Find also accepts a path, such as a parent name
        /// and a child name joined by a slash.
        /// </summary>
        public static GameObject Find(string name) => World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject FindWithTag(string tag) => World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().sharedMaterial = Material.Default;
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Quad:
                case PrimitiveType.Plane: go.AddComponent<MeshCollider>(); break;
                // (PrimitiveType)2, which Unity calls Cylinder and gives a capsule collider, falls
                // through to this default here and gets a box collider.
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Plane = 4, Quad }
}
