/*
 * When a collider tagged "Player" enters the trigger, this pickup calls EnableWeapon(2) on the
 * WeaponManager found on the assigned player object, unlocking the shotgun. It then destroys
 * itself one frame later. A missing player reference or manager only logs an error, and other
 * colliders only log a warning.
 */
using System.Collections;
using UnityEngine;

public class WeaponPickup2 : MonoBehaviour
{
    /// <summary>
    /// The manager is looked up on this assigned object, not on the collider that entered, so any
    /// Player-tagged collider triggers the unlock.
    /// </summary>
    public GameObject player;

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger entered by " + other.name);
        if (other.CompareTag("Player"))
        {
            Debug.Log("Player detected");
            if (player != null)
            {
                WeaponManager weaponManager = player.GetComponent<WeaponManager>();
                if (weaponManager != null)
                {
                    Debug.Log("WeaponManager found");
                    weaponManager.EnableWeapon(2);
                    // If the trigger fires again before the delayed destroy, EnableWeapon ignores
                    // the repeat because the flag is already set.
                    StartCoroutine(DestroyWeaponPickup()); // Убедитесь, что вызов выполняется
                }
                else
                {
                    Debug.LogError("WeaponManager not found on player! Make sure it's attached to the player.");
                }
            }
            else
            {
                Debug.LogError("Player object is not assigned in the inspector.");
            }
        }
        else
        {
            Debug.LogWarning("Object that triggered the collision is not tagged as 'Player'.");
        }
    }

    private IEnumerator DestroyWeaponPickup()
    {
        // Waits one frame before destroying, letting the rest of this frame run with the pickup
        // still present.
        yield return null; // Подождать 1 кадр
        Debug.Log("Destroying weapon pickup...");
        Destroy(gameObject); // Уничтожаем объект с подбираемым оружием
    }
}
