/*
 * Applies a fixed amount of damage to the assigned player script each time one of this object's
 * particles is reported colliding with a Player-tagged object.
 */
using UnityEngine;

public class LightningDamage : MonoBehaviour
{
    public int damage = 80;
    public PlayerHp playerHpScript;

    private void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Player"))
        {
            // Проверяем, что скрипт назначен
            if (playerHpScript != null)
            {
                playerHpScript.TakeDamage(damage);
            }
        }
    }
}
