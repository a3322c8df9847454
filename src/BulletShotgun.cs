/*
 * Moves a pellet in a straight world-space line each frame, carrying the damage and direction
 * handed to Initialize, and removes it after lifetime seconds or on a damaging hit. OnTriggerEnter
 * tests the touched collider against each enemy component type in turn and calls TakeDamage, with
 * the rounded damage and the pellet's position, for every type it finds. Touching a Player-tagged
 * collider instead finds a Shotgun in the scene and calls its PlayerJump. Initialize has to run
 * right after spawning, because until then damage is 0 and the zero direction gives Update no
 * movement.
 */
using UnityEngine;

public class BulletShotgun : MonoBehaviour
{
    private float damage;
    private Vector3 direction;
    public float speed = 100f;
    public float lifetime = 2f;

    public void Initialize(float bulletDamage, Vector3 bulletDirection)
    {
        damage = bulletDamage;
        direction = bulletDirection;
        // The timed destroy is a backstop; a hit calls Destroy without delay and removes the
        // pellet sooner.
        Destroy(gameObject, lifetime); // Автоматически уничтожаем пулю через lifetime секунд
    }

    void Update()
    {
        // Normalizing makes speed mean units per second whatever the direction's length, and
        // Space.World keeps the path independent of the pellet's own rotation.
        transform.Translate(direction.normalized * speed * Time.deltaTime, Space.World);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Проверяем столкновение с различными типами врагов
        EnemyHealth2 enemyHealth = other.GetComponent<EnemyHealth2>();
        if (enemyHealth != null)
        {
            // Destroy only takes effect at the end of the frame, so the checks below still run and
            // a collider carrying several of these components is damaged by each. RoundToInt turns
            // the 30f default from Shotgun into 30.
            enemyHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        Fantom2 fantomHealth = other.GetComponent<Fantom2>();
        if (fantomHealth != null)
        {
            fantomHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        Sectarian SectarianHealth = other.GetComponent<Sectarian>();
        if (SectarianHealth != null)
        {
            SectarianHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        Skeleton skeletonHealth = other.GetComponent<Skeleton>();
        if (skeletonHealth != null)
        {
            skeletonHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        // Searched on the collider's object and its parents, so a hit on a child collider of a
        // flying fantom still counts.
        FlyingFantom flyingFantomHealth = other.GetComponentInParent<FlyingFantom>();
        if (flyingFantomHealth != null)
        {
            flyingFantomHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        Cowboy cowboyHealth = other.GetComponent<Cowboy>();
        if (cowboyHealth != null)
        {
            cowboyHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        CowboyMiniBoss cowboyMiniBossHealth = other.GetComponent<CowboyMiniBoss>();
        if (cowboyMiniBossHealth != null)
        {
            cowboyMiniBossHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        SandHangMan sandHangManHealth = other.GetComponent<SandHangMan>();
        if (sandHangManHealth != null)
        {
            sandHangManHealth.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        SectarianV2 SectarianV2Health = other.GetComponent<SectarianV2>();
        if (SectarianV2Health != null)
        {
            SectarianV2Health.TakeDamage(Mathf.RoundToInt(damage), transform.position);
            Destroy(gameObject);
        }

        if (other != null && other.CompareTag("Player"))
        {
            Shotgun shotgun = FindObjectOfType<Shotgun>();
            if (shotgun != null)
            {
                shotgun.PlayerJump();
            }

        }

    }

    private void OnDestroy()
    {
        if (!Application.isPlaying)
        {
            // Если игра в режиме редактирования, ничего не делаем
            Debug.Log("Exiting play mode, no need to handle destruction.");
            return;
        }

        // Shotgun gives its pellets and their effects this prefix, so only those are logged.
        if (gameObject.name.StartsWith("clone_"))
        {
            Debug.Log("Destroyed clone: " + gameObject.name);
        }
    }
}
