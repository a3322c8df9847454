/*
 * Carries a bullet's damage and speed and moves it forward each frame. On entering a trigger, it
 * passes the damage and hit point to the first recognised enemy or breakable prop on the other
 * collider. A hit switches the bullet and its attached effect off instead of destroying them.
 * Initialize must run before the first Update, because speed and damage start at zero.
 */
using UnityEngine;

public class BulletForRevolver1 : MonoBehaviour
{
    private int damage;
    private float speed;

    public void Initialize(int bulletDamage, float bulletSpeed)
    {
        damage = bulletDamage;
        speed = bulletSpeed;
    }

    void Update()
    {
        // Translate works in local space by default, so the bullet moves along its own forward
        // axis at speed units per second.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    /// <summary>
    /// The checks run in order, and each enemy branch returns after its hit. A collider carrying
    /// several of these components is therefore damaged only by the first match. A collider with
    /// none of them leaves the bullet flying.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        EnemyHealth2 enemyHealth = other.GetComponent<EnemyHealth2>();

        if (enemyHealth != null)
        {
            enemyHealth.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        Fantom enemyFantom = other.GetComponent<Fantom>();

        if (enemyFantom != null)
        {
            enemyFantom.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        Fantom2 enemyFantom2 = other.GetComponent<Fantom2>();

        if (enemyFantom2 != null)
        {
            enemyFantom2.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        Cowboy enemyCowboy = other.GetComponent<Cowboy>();

        if (enemyCowboy != null)
        {
            enemyCowboy.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        SandHangMan enemyHanger = other.GetComponent<SandHangMan>();

        if (enemyHanger != null)
        {
            enemyHanger.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        CowboyMiniBoss enemyMiniBoss = other.GetComponent<CowboyMiniBoss>();

        if (enemyMiniBoss != null)
        {
            enemyMiniBoss.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        Skeleton skeleton = other.GetComponent<Skeleton>();
        if (skeleton != null)
        {
            skeleton.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        DestructibleCan can = other.GetComponent<DestructibleCan>();

        if (can != null)
        {
            // A push of fixed size 500, pointing from the bullet to the prop's centre, handed to
            // the prop along with the damage.
            Vector3 forceDirection = (other.transform.position - transform.position).normalized * 500f;
            can.TakeDamage(damage, transform.position, forceDirection);
            DeactivateBullet();
        }

        // The can and bottle branches do not return, so the checks below still run on the same
        // collider.
        DestructibleBottle bottle = other.GetComponent<DestructibleBottle>();

        if (bottle != null)
        {
            Vector3 forceDirection = (other.transform.position - transform.position).normalized * 500f;
            bottle.TakeDamage(damage, transform.position, forceDirection);
            DeactivateBullet();
        }

        Sectarian enemySectarian = other.GetComponent<Sectarian>();

        if (enemySectarian != null)
        {
            enemySectarian.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        // Also searched up the parent chain, so a hit on a child collider of a flying fantom
        // counts.
        FlyingFantom enemyFlyingFantom = other.GetComponentInParent<FlyingFantom>();

        if (enemyFlyingFantom != null)
        {
            enemyFlyingFantom.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }

        SectarianV2 enemySectarianV2 = other.GetComponent<SectarianV2>();

        if (enemySectarianV2 != null)
        {
            enemySectarianV2.TakeDamage(damage, transform.position);
            DeactivateBullet();
            return;
        }
    }

    private void DeactivateBullet()
    {
        // Instantiated objects get the (Clone) suffix, so this finds a direct child created from a
        // prefab named bulletEffectPrefab.
        Transform bulletEffect = transform.Find("bulletEffectPrefab(Clone)");
        if (bulletEffect != null)
        {
            bulletEffect.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }
}
