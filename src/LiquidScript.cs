/*
 * Scrolls the liquid's main texture and, when enabled, ripples its mesh with a sine wave along
 * local x. Wave heights are recomputed each frame from the vertex positions saved in Start, so
 * offsets never accumulate, and normals are rebuilt from the wave's slope.
 */
using UnityEngine;

public class LiquidScript : MonoBehaviour
{
    private Renderer rend;
    private Vector3[] originalVertices;
    private Mesh mesh;

    [Header("Texture settings")]
    public Vector2 textureSpeed = new Vector2(0.1f, 0.1f);

    [Header("Wave settings")]
    public bool enableWaves = true;
    public float waveHeight = 0.2f;
    public float waveSpeed = 2f;
    public float waveFrequency = 1.5f;

    void Start()
    {
        rend = GetComponent<Renderer>();
        mesh = GetComponent<MeshFilter>().mesh;
        // Rest positions, the base of every wave frame.
        originalVertices = mesh.vertices.Clone() as Vector3[];
    }

    void Update()
    {
        AnimateTexture();

        if (enableWaves)
        {
            AnimateWaves();
        }
    }

    void AnimateTexture()
    {
        if (rend != null)
        {
            Vector2 offset = Time.time * textureSpeed;
            rend.material.mainTextureOffset = offset;
        }
    }

    void AnimateWaves()
    {
        Vector3[] newVertices = new Vector3[originalVertices.Length];
        Vector3[] newNormals = new Vector3[newVertices.Length];

        for (int i = 0; i < newVertices.Length; i++)
        {
            Vector3 v = originalVertices[i];
            v.y += Mathf.Sin(Time.time * waveSpeed + v.x * waveFrequency) * waveHeight;
            // The normal is (−slope, 1, 0) normalised, where slope = cos(phase) × waveFrequency ×
            // waveHeight; at a crest cos is 0, so the normal points straight up.
            newVertices[i] = v;

            // Пересчёт нормалей для восстановления блеска
            // The slope is the height's derivative along x; along z it is flat.
            newNormals[i] = new Vector3(
                -Mathf.Cos(Time.time * waveSpeed + v.x * waveFrequency) * waveFrequency * waveHeight,
                1,
                0
            ).normalized;
        }

        mesh.vertices = newVertices;
        mesh.normals = newNormals;
        // Bounds follow the raised vertices so culling does not clip the waves.
        mesh.RecalculateBounds();
    }
}
