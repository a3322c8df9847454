// Stand-in for the Unity engine (not the engine): what the deserialiser gives serialised fields, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        /// <summary>
        /// A backing field marked with [field: SerializeField] is never treated as serialised here,
        /// though Unity serialises it.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
               && !f.Name.Contains("k__BackingField");

        static bool IsSerializableClass(Type t)
            => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
               && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        // Null serialised arrays, lists and strings become empty; serialisable plain classes are created.
        internal static void ApplyDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in AllFields(c.GetType()))
                if (IsSerialized(f)) Fill(f, c, 0);
        }

        static void Fill(FieldInfo f, object target, int depth)
        {
            // Filling stops below depth 7, which is shallower than Unity's serialisation depth
            // limit of 10.
            if (depth > 7) return;
            Type t = f.FieldType;
            object v = f.GetValue(target);
            if (v == null)
            {
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (IsSerializableClass(t) || (t.IsClass && t.Namespace != null && t.Namespace.StartsWith("UnityEngine.Events"))) v = Activator.CreateInstance(t);
                if (v != null) f.SetValue(target, v);
            }
            // Only classes are filled recursively, so strings, arrays and lists inside a
            // [Serializable] struct stay null here, although Unity fills those too.
            if (v != null && IsSerializableClass(t))
                foreach (FieldInfo inner in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(inner)) Fill(inner, v, depth + 1);
        }
    }

    internal static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>();
            World.cloning = true; // components are created first, their messages come after the fields are copied
            GameObject clone;
            List<Component> created = new List<Component>();
            try
            {
                clone = CreateObjects(source, map, created);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                    else if (pair.Key is Transform ft) CopyTransform(ft, (Transform)pair.Value);
            }
            finally { World.cloning = false; }
            clone.name = source.name + "(Clone)";
            Transform ct = clone.transform;
            if (parent != null) ct.SetParent(parent, false);
            if (position.HasValue) { ct.position = position.Value; ct.rotation = rotation.Value; }
            else if (parent != null && worldStays) { ct.position = source.transform.position; ct.rotation = source.transform.rotation; }
            World.ActivateHierarchy(clone);
            return clone;
        }

        static GameObject CreateObjects(GameObject source, Dictionary<object, object> map, List<Component> created)
        {
            Type[] types = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            var copy = new GameObject(source.name, types) { tag = source.tag, layer = source.layer };
            copy.selfActive = source.selfActive;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = copy.AddComponentRaw(c.GetType());
                created.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CreateObjects(child.gameObject, map, created);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform fr && to is RectTransform tr)
            { tr.sizeDelta = fr.sizeDelta; tr.pivot = fr.pivot; tr.anchorMin = fr.anchorMin; tr.anchorMax = fr.anchorMax; }
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).SetEnabledRaw(fb.enabled);
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in Serialization.AllFields(from.GetType()))
            {
                if (f.IsInitOnly && !engineType) continue;
                if (!engineType && !Serialization.IsSerialized(f)) continue;
                f.SetValue(to, Remap(f.GetValue(from), map, engineType));
            }
        }

        static object Remap(object v, Dictionary<object, object> map, bool shallow)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, shallow), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Remap(item, map, shallow));
                return copy;
            }
            // A serialised field that holds an object of a class without [Serializable] keeps the
            // same reference in the clone. Unity does not serialise such a field, so its copy has
            // only what the field initialiser sets.
            if (shallow || !v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            object obj = Activator.CreateInstance(v.GetType(), true);
            foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(obj, Remap(f.GetValue(v), map, shallow));
            return obj;
        }
    }
}
