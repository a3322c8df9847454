using UnityEngine;

/// <summary>
/// Ghost enemy used in arena waves: each hit lowers its health; at 0 it dies, ignores further hits
/// and is switched off.
/// </summary>
public class Fantom2 : MonoBehaviour
{
    public int MaxHealthFantom = 100; // Максимальное здоровье
    public int currentHealthFantom; // Текущее здоровье
    /// <summary>
    /// EnemyActivator counts a kill only while the dead enemy is still active, so it is switched
    /// off this long after dying rather than at once.
    /// </summary>
    public float disableDelay = 0.5f;

    private bool isDead = false;

    void Start()
    {
        currentHealthFantom = MaxHealthFantom;
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        // A dead enemy takes no more hits, so Die runs only once.
        if (isDead) return;

        currentHealthFantom -= amount;

        if (currentHealthFantom <= 0)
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
