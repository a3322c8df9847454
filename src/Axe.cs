using UnityEngine;

/// <summary>
/// SandHangMan's axe. A thrown axe flies straight to the point captured at launch and hurts the
/// player it hits; a melee axe stays where it was spawned for a moment and hurts the player it
/// touches. Either is gone after one hit. The held axe is never launched and hurts no one.
/// </summary>
public class Axe : MonoBehaviour
{
    public float speed = 20f; // Скорость брошенного топора
    public float meleeLifetime = 0.5f; // Сколько живёт топор удара вблизи

    private Vector3 targetPosition;
    private int damage;
    private bool isMelee;
    private bool isThrown;
    /// <summary>
    /// Destroy waits for the end of the frame, so this keeps a second contact from hurting again.
    /// </summary>
    private bool hasHit = false;

    public void Launch(Vector3 target, int damageAmount, bool meleeAttack, bool throwAttack)
    {
        targetPosition = target;
        damage = damageAmount;
        isMelee = meleeAttack;
        isThrown = throwAttack;

        if (isMelee)
        {
            Destroy(gameObject, meleeLifetime);
        }
    }

    private void Update()
    {
        if (!isThrown) return;

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);

        // MoveTowards never overshoots, so the axe ends exactly on the target and is removed there.
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (HitPlayer(collision.gameObject)) return;

        // Как и песчаная пуля, брошенный топор исчезает при ударе о землю
        if (isThrown && collision.gameObject.layer == LayerMask.NameToLayer("whatIsGround"))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        HitPlayer(other.gameObject);
    }

    private bool HitPlayer(GameObject other)
    {
        if (hasHit || !(isMelee || isThrown) || !other.CompareTag("Player")) return false;

        PlayerHp playerHealth = other.GetComponent<PlayerHp>();
        if (playerHealth == null) return false;

        hasHit = true;
        playerHealth.TakeDamage(damage);
        Debug.Log("Топор попал в игрока: " + damage);
        Destroy(gameObject);
        return true;
    }

    public void DeactivateAxe()
    {
        // Turns off the whole held axe object, as Gun.DeactivateGun does.
        gameObject.SetActive(false);
    }
}
