/*
 * Moves a projectile in a straight line to a fixed target point and damages a PlayerHp it collides
 * with. Initialize must be called right after spawning: it sets the target, damage, speed and
 * screen effect and gives the object the name prefix that both destroy checks require.
 */
using UnityEngine;

public class SandBullet : MonoBehaviour
{
    public float speed = 20f;
    public int damage = 10;
    private Vector3 targetPosition;
    public GameObject screenEffectPrefab;
    private static int bulletCount = 0;

    public void Initialize(Vector3 target, int damageAmount, float bulletSpeed, GameObject effectPrefab)
    {
        targetPosition = target;
        damage = damageAmount;
        speed = bulletSpeed;
        screenEffectPrefab = effectPrefab;

        // The counter is static, so names are numbered across all bullets: the third one
        // initialized is cloneBulletprefab_3.
        bulletCount++;
        gameObject.name = "cloneBulletprefab_" + bulletCount;

        Debug.Log("Префаб эффекта экрана установлен: " + (screenEffectPrefab != null));
    }

    private void Update()
    {
        // The target is the point given to Initialize, so the bullet does not follow the player.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, targetPosition) < 0.1f && gameObject.name.StartsWith("cloneBulletprefab_"))
        {
            Debug.Log("Снаряд достиг цели и будет уничтожен: " + gameObject.name);
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Снаряд столкнулся с: " + collision.gameObject.name);

        if (collision.gameObject.CompareTag("Player"))
        {
            PlayerHp playerHealth = collision.gameObject.GetComponent<PlayerHp>();
            if (playerHealth != null)
            {
                playerHealth.TakeDamage(damage);
                SandEffectScript effectScript = screenEffectPrefab.GetComponent<SandEffectScript>();
                if (effectScript != null)
                {
                    effectScript.ActivateEffect();
                }
                // On a player hit the bullet is hidden and stops colliding but stays alive until
                // Update finds it at its target.
                GetComponent<Renderer>().enabled = false;
                GetComponent<Collider>().enabled = false;
            }
        }
        else if (collision.gameObject.layer == LayerMask.NameToLayer("whatIsGround") && gameObject.name.StartsWith("cloneBulletprefab_"))
        {
            Debug.Log("Снаряд столкнулся с землей и будет уничтожен: " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
