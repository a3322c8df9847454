/*
 * Moves the player to teleportPosition whenever it comes within teleportDistance of the tree,
 * checked every frame, and marks that spot with a small red sphere at start.
 */
using UnityEngine;

public class TeleportPlayer : MonoBehaviour
{
    public GameObject playerObject;
    public Vector3 teleportPosition = new Vector3(1.52157f, 2.02f, -0.1209154f);
    public float teleportDistance = 5f;
    public GameObject tree;

    void Start()
    {
        // Create a red sphere for visual representation
        GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // The marker is placed once, so later changes to teleportPosition do not move it.
        sphere.transform.position = teleportPosition;
        sphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        sphere.GetComponent<Renderer>().material.color = Color.red;
    }

    void Update()
    {
        // While either reference is unassigned, every frame logs this warning and skips the check.
        if (playerObject == null || tree == null)
        {
            Debug.LogWarning("PlayerObject or Tree is not assigned in the inspector");
            return;
        }

        // Calculate the distance between the player and the tree
        float distance = Vector3.Distance(playerObject.transform.position, tree.transform.position);
        Debug.Log("Distance to tree: " + distance);

        // The check repeats each frame, so the player is moved again on every frame it is still
        // within range of the tree.
        if (distance <= teleportDistance)
        {
            Debug.Log("Teleporting player...");
            Teleport();
        }
    }


    void Teleport()
    {
        // Move the player to the specified position
        playerObject.transform.position = teleportPosition;

        Debug.Log("Player has been teleported to the new position!");
    }
}
