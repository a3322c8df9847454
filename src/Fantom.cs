using UnityEngine;

/// <summary>
/// Ghost enemy: each hit lowers its health; at 0 it dies, ignores further hits and is switched off,
/// as EnemyHealth2 does.
/// </summary>
public class Fantom : MonoBehaviour
{
    public int MaxHealthFantom = 100; // Максимальное здоровье
    public int currentHealthFantom; // Текущее здоровье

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
        gameObject.SetActive(false);
    }
}
