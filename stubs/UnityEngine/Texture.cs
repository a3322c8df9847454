// Stand-in for the Unity engine (not the engine): textures with real pixels, render textures, cubemaps and sprites.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipChain arguments are ignored here. Pixels are always kept as a single
        /// level of Color32, while Unity honours both arguments.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            name = "";
            w = width; h = height;
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(205, 205, 205, 205); // a new texture starts grey
        }

        // Coordinates outside the texture are clamped or repeated by the wrap mode.
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1); }
            else { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
            return y * w + x;
        }

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        public Color[] GetPixels()
        {
            var result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture rectangle is out of bounds (x + width must be <= texture width, y + height must be <= texture height)");
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    pixels[(y + row) * w + x + col] = colors[row * blockWidth + col];
        }
        public void Apply() { } // the pixels are already what the stand-in shows

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }
    }

    public sealed class Cubemap : Texture
    {
        /// <summary>
        /// Only the size is kept here, with no face pixels, while Unity allocates six faces in the
        /// given format.
        /// </summary>
        public Cubemap(int width, TextureFormat textureFormat, bool mipChain) { name = ""; w = h = width; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { name = ""; w = width; h = height; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Create allocates nothing and always returns true here, while Unity creates the GPU
        /// resource.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is dropped here, while in Unity it sets the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = "" };
    }
}
