/*
 * Moves the assigned player, at start, to the shared PlayerPositionManager.playerPosition.
 */
using UnityEngine;

public class PlayerInitializer : MonoBehaviour
{
    public GameObject player;

    void Start()
    {
        if (player != null)
        {
            player.transform.position = PlayerPositionManager.playerPosition;
        }
    }
}
