// Stand-in for the Unity engine (not the engine): TextMeshPro text; ForceMeshUpdate lays out one quad per character, scripts edit the mesh data.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum TMP_VertexDataUpdateFlags { Vertices = 1, Colors32 = 16, All = 255 }

    public abstract class TMP_Text : Graphic
    {
        static readonly Regex RichTextTag = new Regex(@"<[^<>\s][^<>]*>");
        string content = "";
        TMP_TextInfo info;

        public string text { get => content; set => content = value; }
        public float fontSize { get; set; } = 36f;
        public float alpha { get => color.a; set { Color c = color; c.a = value; color = c; } }
        // A copy made by Instantiate gets its own text info.
        public TMP_TextInfo textInfo => info != null && info.textComponent == this ? info : info = new TMP_TextInfo(this);

        // Plain layout in the rect: each character (tags removed) advances 0.6 x fontSize, a line feed starts a
        // line 1.2 x fontSize lower. Character i owns vertices 4i..4i+3 (bottom-left, top-left, top-right,
        // bottom-right); a whitespace character is not visible and its quad has no width. Does nothing while
        // the text is inactive, like the engine's.
        public void ForceMeshUpdate()
        {
            if (!isActiveAndEnabled) return;
            string shown = RichTextTag.Replace(text ?? "", "");
            TMP_TextInfo ti = textInfo;
            int n = shown.Length;
            ref TMP_MeshInfo mesh = ref ti.meshInfo[0];
            if (mesh.vertices.Length != 4 * n) { mesh.vertices = new Vector3[4 * n]; mesh.colors32 = new Color32[4 * n]; }
            mesh.vertexCount = 4 * n;
            ti.characterCount = n;
            ti.characterInfo = new TMP_CharacterInfo[n];

            Rect area = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            float advance = fontSize * 0.6f, x = area.xMin, top = area.yMax;
            Color32 tint = color;
            for (int i = 0; i < n; i++)
            {
                char ch = shown[i];
                bool visible = !char.IsWhiteSpace(ch);
                ti.characterInfo[i] = new TMP_CharacterInfo { character = ch, isVisible = visible, vertexIndex = 4 * i, materialReferenceIndex = 0 };
                float right = visible ? x + advance : x, bottom = top - fontSize;
                mesh.vertices[4 * i] = new Vector3(x, bottom, 0f);
                mesh.vertices[4 * i + 1] = new Vector3(x, top, 0f);
                mesh.vertices[4 * i + 2] = new Vector3(right, top, 0f);
                mesh.vertices[4 * i + 3] = new Vector3(right, bottom, 0f);
                for (int j = 0; j < 4; j++) mesh.colors32[4 * i + j] = tint;
                if (ch == '\n') { x = area.xMin; top -= fontSize * 1.2f; }
                else x += advance;
            }
            UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        // The meshInfo arrays are what is shown; this hands the flagged channels to the meshes.
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            foreach (TMP_MeshInfo mesh in textInfo.meshInfo)
            {
                if ((flags & TMP_VertexDataUpdateFlags.Vertices) != 0) mesh.mesh.vertices = mesh.vertices;
                if ((flags & TMP_VertexDataUpdateFlags.Colors32) != 0) mesh.mesh.colors32 = mesh.colors32;
            }
        }

        // Nothing is drawn.
        public void UpdateGeometry(Mesh mesh, int index) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo;

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
            meshInfo = new[] { new TMP_MeshInfo { mesh = new Mesh(), vertices = new Vector3[0], colors32 = new Color32[0] } };
        }
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public int vertexCount;
        public Vector3[] vertices;
        public Color32[] colors32;
    }
}
