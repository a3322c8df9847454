// Stand-in for the Unity engine (not the engine): drawing calls (nothing is drawn), gizmos, GI and the scene's render settings.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
        // Nothing is drawn, but the engine's argument checks apply.
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));
            if (material == null) throw new ArgumentNullException(nameof(material));
            if (!material.enableInstancing) throw new InvalidOperationException("Material needs to enable instancing for use with DrawMeshInstanced.");
            if (matrices == null) throw new ArgumentNullException(nameof(matrices));
            if (matrices.Length > 1023) throw new ArgumentOutOfRangeException("count", "Count must be in the range of 0 to 1023.");
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void MultMatrix(Matrix4x4 m) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }

        // Clears all rendering state kept between frames: settings, shaders found, the default material, the active render texture.
        internal static void Reset()
        {
            skybox = null;
            Gizmos.color = Color.white;
            RenderTexture.active = null;
            Shader.Reset();
            Material.Reset();
        }
    }
}
