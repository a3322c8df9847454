using UnityEngine;
using System.Collections.Generic;

public class OptimizedBloodDecals : MonoBehaviour
{
    public Mesh decalMesh;                // Меш кровяного пятна
    public Material decalMaterial;        // Материал с шейдером
    public int maxDecals = 200;           // Сколько пятен в одном батче

    private List<Matrix4x4> decals = new List<Matrix4x4>();  // Список позиций пятен

    void Update()
    {
        if (decals.Count > 0)
        {
            // One call accepts at most 1023 matrices, so maxDecals must stay at or below that. The
            // material needs GPU instancing enabled.
            Graphics.DrawMeshInstanced(decalMesh, 0, decalMaterial, decals.ToArray()); // ОДИН вызов рендера!
        }
    }

    public void AddDecal(Vector3 position, Quaternion rotation)
    {
        if (decals.Count >= maxDecals)
        {
            // Keeps only the newest maxDecals.
            decals.RemoveAt(0); // Удаляем старые пятна, если превысили лимит
        }
        // Scale is always 0.5.
        decals.Add(Matrix4x4.TRS(position, rotation, Vector3.one * 0.5f));
    }
}
