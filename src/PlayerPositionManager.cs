using UnityEngine;

/// <summary>
/// Spawn position carried from one scene to the next: written before a level loads and read by
/// PlayerInitializer in the new scene. Static, so it is never placed on a GameObject.
/// </summary>
public static class PlayerPositionManager
{
    public static Vector3 playerPosition; // Позиция появления игрока в следующей сцене
}
