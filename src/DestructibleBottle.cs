using UnityEngine;

/// <summary>
/// Bottle prop that shots and the scythe knock around until it breaks.
/// </summary>
public class DestructibleBottle : MonoBehaviour
{
    public int health = 50; // Прочность

    /// <summary>
    /// Each hit pushes the bottle's Rigidbody at the hit point; once health is gone the bottle
    /// breaks and is removed.
    /// </summary>
    public void TakeDamage(int damage, Vector3 hitPoint, Vector3 force)
    {
        health -= damage;

        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.AddForceAtPosition(force, hitPoint, ForceMode.Impulse);
        }

        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
