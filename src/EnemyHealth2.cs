using UnityEngine;

public class EnemyHealth2 : MonoBehaviour
{
    public int health = 100;

    // Assign ragdoll GameObject to this slot in the inspector
    public GameObject ragdoll;

    // Assign blood effect prefab to this slot in the inspector
    public GameObject bloodEffect;

    // Private field to store the Animator component (if any)
    private Animator _animator;

    void Start()
    {
        // Cache the Animator component if it exists on this GameObject
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Applies damage to this enemy and displays a blood effect at the hit point.
    /// If health drops to zero or below, the enemy dies and activates ragdoll.
    /// </summary>
    /// <param name="damage">Amount of damage to inflict.</param>
    /// <param name="hitPoint">World position where the hit occurred.</param>
    public void TakeDamage(int damage, Vector3 hitPoint)
    {
        // Damage is not clamped, so health can end below zero.
        health -= damage;

        // Spawn blood effect at the hit point
        ShowBloodEffect(hitPoint);

        // Any overshoot past zero also kills, and the killing hit still spawns blood because the
        // effect is shown first.
        if (health <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Handles the enemy's death by disabling animations, activating ragdoll physics, and hiding the GameObject.
    /// </summary>
    private void Die()
    {
        // Disable the Animator so it cannot drive the model after death
        if (_animator != null)
        {
            _animator.enabled = false;
        }

        // Enable the ragdoll GameObject
        if (ragdoll != null)
        {
            // The ragdoll must live outside this GameObject's hierarchy; as a child it would stay
            // hidden once this object is deactivated below.
            ragdoll.SetActive(true);
        }

        // Disable this GameObject so the enemy no longer remains in the scene
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Instantiates the blood effect prefab at a given position if assigned.
    /// </summary>
    /// <param name="position">World position to instantiate the blood effect.</param>
    private void ShowBloodEffect(Vector3 position)
    {
        // The effect is spawned without a parent, so it stays visible after the enemy is
        // deactivated.
        if (bloodEffect != null)
        {
            // Spawn the blood effect at the specified position using no rotation
            Instantiate(bloodEffect, position, Quaternion.identity);
        }
    }
}
