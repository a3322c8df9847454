// Stand-in for the Unity engine (not the engine): the base Object with the engine's null rules, Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName;

        public string name { get => objectName ?? ""; set => objectName = value; }
        public int GetInstanceID() => instanceId;
        /// <summary>
        /// Unity uses the namespace-qualified type name, as in "Cube (UnityEngine.GameObject)".
        /// This stub uses the short name, giving "Cube (GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            World.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) World.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, null, null, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation, null, true);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = Cloner.CloneHierarchy(source, parent, worldStays, position, rotation);
            if (original is GameObject) return clone;
            int index = source.components.IndexOf((Component)original);
            return clone.components[index];
        }

        // Plain assets (materials, meshes...) are copied field by field.
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("instanceId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, ++nextId);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => World.FindAll(typeof(T), includeInactive, false).Cast<T>().ToArray();
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => World.FindAll(typeof(T), true, true).Cast<T>().ToArray();
    }
}
