using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class MeshCombiner : MonoBehaviour
{
    void Start()
    {
        CombineMeshes();
    }

    /// <summary>
    /// GetComponentsInChildren also returns this object's own MeshFilter, so it is merged and
    /// deactivated in the loop as well; the final SetActive(true) turns it back on.
    /// </summary>
    private void CombineMeshes()
    {
        // Get all MeshFilter components in children (tiles)
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

        // Create a CombineInstance array for each MeshFilter
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // World matrices are baked into the vertices, so the result lines up only if this
            // object sits at the identity transform.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false); // Disable the tile after combining
        }

        // Get the combined MeshFilter component from the current GameObject
        MeshFilter combinedMeshFilter = transform.GetComponent<MeshFilter>();

        // Create a new mesh and combine the meshes
        combinedMeshFilter.mesh = new Mesh();
        combinedMeshFilter.mesh.CombineMeshes(combine);

        // Apply the mesh to the MeshCollider for physics
        GetComponent<MeshCollider>().sharedMesh = combinedMeshFilter.mesh;

        // Enable the combined mesh
        transform.gameObject.SetActive(true);
    }
}
