/*
 * Each frame writes the player's position into every wall material's _PlayerPos vector.
 */
using UnityEngine;

public class MatrixWallController : MonoBehaviour
{
    public Transform player;
    public Material[] wallMaterials;

    void Update()
    {
        Vector3 playerPos = player.position;

        foreach (Material mat in wallMaterials)
        {
            mat.SetVector("_PlayerPos", playerPos);
        }
    }
}
