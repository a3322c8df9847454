// Stand-in for the Unity engine (not the engine): meshes, their vertex data and the components that hold them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];
        int[] tris = new int[0];
        internal Component owner; // the filter whose .mesh instance this is

        public Mesh() { name = ""; }

        public int vertexCount => verts.Length;
        public Bounds bounds { get; set; }
        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set
            {
                value = value ?? new Vector3[0];
                if (tris.Length > 0 && tris.Max() >= value.Length)
                { Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); return; }
                verts = (Vector3[])value.Clone();
            }
        }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = Channel(value, "normals") ?? norms; }
        public Color32[] colors32 { get => (Color32[])cols.Clone(); set => cols = Channel(value, "colors") ?? cols; }
        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                value = value ?? new int[0];
                if (value.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
                if (value.Any(i => i < 0 || i >= verts.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        // Per-vertex arrays must match the vertex count (an empty array clears the channel).
        T[] Channel<T>(T[] value, string channel)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != verts.Length)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return null;
            }
            return (T[])value.Clone();
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        // Merges all instances into one sub-mesh with their matrices applied; channels missing on some meshes are filled.
        public void CombineMeshes(CombineInstance[] combine)
        {
            // Only vertices, normals, the stored UVs, colors32 and triangles are merged, all into
            // one sub-mesh. Unity also combines tangents and further UV channels.
            var parts = new List<CombineInstance>();
            for (int i = 0; i < combine.Length; i++)
                if (combine[i].mesh == null) Debug.LogError("Combine mesh instance " + i + " is null.");
                else parts.Add(combine[i]);
            bool hasNormals = parts.Any(p => p.mesh.norms.Length > 0), hasUv = parts.Any(p => p.mesh.uvs.Length > 0), hasColors = parts.Any(p => p.mesh.cols.Length > 0);
            var v = new List<Vector3>(); var n = new List<Vector3>(); var u = new List<Vector2>(); var c = new List<Color32>(); var t = new List<int>();
            foreach (CombineInstance p in parts)
            {
                Mesh m = p.mesh;
                int offset = v.Count;
                v.AddRange(m.verts.Select(x => p.transform.MultiplyPoint3x4(x)));
                if (hasNormals) n.AddRange(m.norms.Length > 0 ? m.norms.Select(x => p.transform.MultiplyVector(x).normalized) : new Vector3[m.verts.Length]);
                if (hasUv) u.AddRange(m.uvs.Length > 0 ? m.uvs : new Vector2[m.verts.Length]);
                if (hasColors) c.AddRange(m.cols.Length > 0 ? m.cols : Enumerable.Repeat(new Color32(255, 255, 255, 255), m.verts.Length));
                t.AddRange(m.tris.Select(i => i + offset));
            }
            verts = v.ToArray(); norms = n.ToArray(); uvs = u.ToArray(); cols = c.ToArray(); tris = t.ToArray();
            RecalculateBounds();
        }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy.owner = null;
            return copy; // the arrays are never written in place, so sharing them is safe
        }
    }

    /// <summary>
    /// Unity's CombineInstance also carries subMeshIndex and lightmap scale and offset. This stub
    /// has only a mesh and a matrix.
    /// </summary>
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh current;
        public Mesh sharedMesh { get => current; set => current = value; }
        // The first read makes a copy owned by this filter, as the engine does.
        public Mesh mesh
        {
            get
            {
                if (current == null || current.owner == this) return current;
                var copy = (Mesh)current.CloneAsset();
                copy.name = current.name + " Instance";
                copy.owner = this;
                return current = copy;
            }
            set => current = value;
        }
    }
}
