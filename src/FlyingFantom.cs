using UnityEngine;

/// <summary>
/// Flying ghost enemy (hits on its child colliders reach it through GetComponentInParent): each hit
/// lowers its health; at 0 it dies, ignores further hits and is switched off.
/// </summary>
public class FlyingFantom : MonoBehaviour
{
    public int maxHealth = 100; // Максимальное здоровье
    public int currentHealth; // Текущее здоровье
    /// <summary>
    /// EnemyActivator counts a kill only while the dead enemy is still active, so it is switched
    /// off this long after dying rather than at once.
    /// </summary>
    public float disableDelay = 0.5f;

    private bool isDead = false;

    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        // A dead enemy takes no more hits, so Die runs only once.
        if (isDead) return;

        currentHealth -= amount;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        isDead = true;
        Invoke(nameof(Disable), disableDelay);
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }
}
