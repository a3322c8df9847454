using UnityEngine;

/// <summary>
/// Can prop that shots and the scythe knock around until it breaks.
/// </summary>
public class DestructibleCan : MonoBehaviour
{
    public int health = 100; // Прочность

    /// <summary>
    /// Each hit pushes the can's Rigidbody at the hit point; once health is gone the can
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
