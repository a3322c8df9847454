// Stand-in for the Unity engine (not the engine): materials with their properties, and shaders found by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

        Shader(string name) { this.name = name; }

        // Any name resolves (there is no build to leave shaders out of); the built-in Standard shader declares its main properties.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (found.TryGetValue(name, out Shader s)) return s;
            // Unity returns null for a shader it cannot find, but here every name gives a shader,
            // so a caller's fallback for a missing shader never runs.
            s = new Shader(name);
            if (name == "Standard")
            {
                s.defaults["_Color"] = Color.white;
                s.defaults["_MainTex"] = null;
                s.defaults["_MainTex_ST"] = new Vector4(1f, 1f, 0f, 0f);
                s.defaults["_EmissionColor"] = Color.black;
            }
            return found[name] = s;
        }

        internal static void Reset() => found = new Dictionary<string, Shader>();
    }

    public class Material : Object
    {
        static Material defaultMaterial;
        Dictionary<string, object> props;
        internal Renderer owner; // the renderer whose .material instance this is

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException(nameof(shader));
            name = "";
            this.shader = shader;
            props = new Dictionary<string, object>(shader.defaults);
        }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            enableInstancing = source.enableInstancing;
            props = new Dictionary<string, object>(source.props);
        }

        // The shared material the engine gives primitives.
        internal static Material Default => defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" });
        internal static void Reset() => defaultMaterial = null;

        public Shader shader { get; set; }
        public bool enableInstancing { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        /// <summary>
        /// This is true for any name that was ever set or copied in. Unity's HasProperty only asks
        /// the shader, so setting a value does not make it true there.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name)
        {
            props.TryGetValue(name, out object v);
            return v is Color c ? c : v is Vector4 q ? new Color(q.x, q.y, q.z, q.w) : new Color();
        }
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public Vector4 GetVector(string name)
        {
            props.TryGetValue(name, out object v);
            return v is Vector4 q ? q : v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : Vector4.zero;
        }
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out object v) ? v as Texture : null;

        // A texture's tiling and offset live in one "<name>_ST" vector: (scale x, scale y, offset x, offset y).
        Vector4 ST(string name) => props.TryGetValue(name + "_ST", out object v) && v is Vector4 q ? q : new Vector4(1f, 1f, 0f, 0f);
        public void SetTextureOffset(string name, Vector2 value) { Vector4 s = ST(name); props[name + "_ST"] = new Vector4(s.x, s.y, value.x, value.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 s = ST(name); return new Vector2(s.z, s.w); }
        public void SetTextureScale(string name, Vector2 value) { Vector4 s = ST(name); props[name + "_ST"] = new Vector4(value.x, value.y, s.z, s.w); }
        public Vector2 GetTextureScale(string name) { Vector4 s = ST(name); return new Vector2(s.x, s.y); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException(nameof(mat));
            foreach (var p in mat.props) props[p.Key] = p.Value;
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.props = new Dictionary<string, object>(props);
            copy.owner = null;
            return copy;
        }
    }
}
