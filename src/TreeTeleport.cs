/*
 * Once the player comes within 5 units of this object, drops it onto the ground found straight
 * below a fixed point.
 */
using UnityEngine;

public class TreeTeleport : MonoBehaviour
{
    public GameObject playerObject;
    private Vector3 teleportPosition = new Vector3(1.52157f, 2.02f, -0.1209154f);
    private float teleportDistance = 5f;
    private bool isTeleporting = false;

    private LayerMask groundLayer;

    void Start()
    {
        // The raycast only hits colliders on the layer named whatIsGround.
        groundLayer = LayerMask.GetMask("whatIsGround");
    }

    void Update()
    {
        float distanceToTree = Vector3.Distance(playerObject.transform.position, transform.position);

        if (distanceToTree <= teleportDistance && !isTeleporting)
        {
            isTeleporting = true;
            TeleportPlayer();
        }
    }

    void TeleportPlayer()
    {
        RaycastHit hit;
        // The ray has no length limit; if nothing is below, an error is logged and the player
        // stays put.
        if (Physics.Raycast(teleportPosition, Vector3.down, out hit, Mathf.Infinity, groundLayer))
        {
            playerObject.transform.position = hit.point;
        }
        else
        {
            Debug.LogError("Не удалось найти доступную позицию для телепортации!");
        }

        // The flag is cleared in the same call, so the player is moved again on any later frame it
        // is still in range.
        isTeleporting = false;
    }

}
