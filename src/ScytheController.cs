/*
 * Runs a scythe's melee attacks while WeaponManager.canShoot is true. A left or right click starts
 * an attack routine that opens a one-second parry window and plays a trigger through
 * ScytheAnimatorController. After 0.2 s the routine damages the supported components found in a
 * sphere around attackPoint. _canAttack blocks new attacks until the cooldown ends, and
 * _isParryActive lets colliding projectiles be destroyed. ResetState clears both flags and stops
 * the running routines.
 */
using System.Collections;
using UnityEngine;

public class ScytheController : MonoBehaviour
{
    public Transform attackPoint;
    [Header("Attack Settings")]
    public int attack1Damage = 125;
    public int attack2Damage = 125;
    /// <summary>
    /// The cooldown starts after the 0.2 s hit delay, so with the defaults the next attack can
    /// begin 1.7 s after the click.
    /// </summary>
    public float attackCooldown = 1.5f;
    /// <summary>
    /// Radius of the damage sphere, also drawn as a red wire sphere when the object is selected in
    /// the editor.
    /// </summary>
    public float attackRadius = 1f;

    [Header("Parry Settings")]
    public Collider parryZone;

    [Header("Animation")]
    private ScytheAnimatorController _animatorController;


    private bool _canAttack = true;
    private bool _isParryActive = false;
    /// <summary>
    /// Set once in Start, and if it stays null Update never starts an attack.
    /// </summary>
    private WeaponManager weaponManager;

    void Start()
    {
        _animatorController = GetComponent<ScytheAnimatorController>();
        if (_animatorController == null)
        {
            Debug.LogError("ScytheAnimatorController component not found.");
        }

        if (parryZone != null)
        {
            // The parry zone starts disabled, so it only counts during the window each attack
            // opens.
            parryZone.enabled = false;
        }
        
        weaponManager = FindObjectOfType<WeaponManager>();
        if (weaponManager == null)
        {
            Debug.LogError("WeaponManager not found in the scene.");
        }
    }

    void Update()
    {
        if (weaponManager != null && weaponManager.canShoot)
        {
            // PerformAttack1 runs to its first yield inside StartCoroutine, so _canAttack is
            // already false when the right-click check runs in the same frame.
            if (Input.GetMouseButtonDown(0) && _canAttack)
            {
                StartCoroutine(PerformAttack1());
            }

            if (Input.GetMouseButtonDown(1) && _canAttack)
            {
                StartCoroutine(PerformAttack2());
            }
        }
    }

    private IEnumerator PerformAttack1()
    {
        _canAttack = false;
        // The parry window opens before the hit lands, and its own one-second timer runs
        // independently of the attack cooldown.
        ActivateParryZone();
        _animatorController.PlayAttack1Animation();
        
        yield return new WaitForSeconds(0.2f); // animation time

        DealDamage(attack1Damage);

        // The WeaponManager singleton is told about the swing, and this is skipped when Start
        // found no WeaponManager.
        if (weaponManager != null)
        {
            WeaponManager.Instance.OnShotFired();
        }

        yield return new WaitForSeconds(attackCooldown);
        _canAttack = true;
    }

    private IEnumerator PerformAttack2()
    {
        _canAttack = false;
        ActivateParryZone();
        _animatorController.PlayAttack2Animation();

        yield return new WaitForSeconds(0.2f); //animation time

        DealDamage(attack2Damage);
        if (weaponManager != null)
        {
            WeaponManager.Instance.OnShotFired();
        }

        yield return new WaitForSeconds(attackCooldown);
        _canAttack = true;
    }

    private void ActivateParryZone()
    {
        if (parryZone != null)
        {
            parryZone.enabled = true;
            _isParryActive = true;
            // With the default timings this window closes before the next attack can begin 1.7 s
            // later.
            StartCoroutine(DeactivateParryZoneAfterDelay(1f));
        }
    }

    private IEnumerator DeactivateParryZoneAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        DeactivateParryZone();
    }

    private void DeactivateParryZone()
    {
        if (parryZone != null)
        {
            parryZone.enabled = false;
            _isParryActive = false;
        }
    }

    private void DealDamage(int damage)
    {
        // Each returned collider is handled on its own, so an object with two colliders in range
        // goes through the checks twice.
        Collider[] hitColliders = Physics.OverlapSphere(attackPoint.position, attackRadius);
        foreach (var hitCollider in hitColliders)
        { 
            // The types are tried in a fixed order, and continue skips the rest after the first
            // match, so an object carrying two of them is damaged only through the earlier one.
            EnemyHealth2 enemyHealth = hitCollider.GetComponent<EnemyHealth2>();
            if (enemyHealth != null)
            {
                // The scythe's own position, not attackPoint, is passed as the point the hit came
                // from.
                enemyHealth.TakeDamage(damage, transform.position);
                continue;
            }

            Fantom fantom = hitCollider.GetComponent<Fantom>();
            if (fantom != null)
            {
                fantom.TakeDamage(damage, transform.position);
                continue;
            }

            Fantom2 fantom2 = hitCollider.GetComponent<Fantom2>();
            if (fantom2 != null)
            {
                fantom2.TakeDamage(damage, transform.position);
                continue;
            }

            Cowboy cowboy = hitCollider.GetComponent<Cowboy>();
            if (cowboy != null)
            {
                cowboy.TakeDamage(damage, transform.position);
                continue;
            }

            SandHangMan sandHangMan = hitCollider.GetComponent<SandHangMan>();
            if (sandHangMan != null)
            {
                sandHangMan.TakeDamage(damage, transform.position);
                continue;
            }

            CowboyMiniBoss cowboyMiniBoss = hitCollider.GetComponent<CowboyMiniBoss>();
            if (cowboyMiniBoss != null)
            {
                cowboyMiniBoss.TakeDamage(damage, transform.position);
                continue;
            }

            Skeleton skeleton = hitCollider.GetComponent<Skeleton>();
            if (skeleton != null)
            {
                skeleton.TakeDamage(damage, transform.position);
                continue;
            }

            DestructibleCan destructibleCan = hitCollider.GetComponent<DestructibleCan>();
            if (destructibleCan != null)
            {
                // This gives a push of length 500 pointing from the scythe to the can. For
                // example, a scythe at the origin and a can at (0,0,2) give (0,0,500). If both
                // positions coincide, the normalized zero vector leaves no push.
                Vector3 forceDirection = (hitCollider.transform.position - transform.position).normalized * 500f; 
                destructibleCan.TakeDamage(damage, transform.position, forceDirection);
                continue;
            }

            DestructibleBottle destructibleBottle = hitCollider.GetComponent<DestructibleBottle>();
            if (destructibleBottle != null)
            {
                // The bottle gets the same push as the can: length 500 along the line from the
                // scythe to the bottle.
                Vector3 forceDirection = (hitCollider.transform.position - transform.position).normalized * 500f; 
                destructibleBottle.TakeDamage(damage, transform.position, forceDirection);
                continue;
            }

            Sectarian sectarian = hitCollider.GetComponent<Sectarian>();
            if (sectarian != null)
            {
                sectarian.TakeDamage(damage, transform.position);
                continue;
            }

            FlyingFantom flyingFantom = hitCollider.GetComponent<FlyingFantom>();
            if (flyingFantom != null)
            {
                flyingFantom.TakeDamage(damage, transform.position);
                continue;
            }

            SectarianV2 sectarianV2 = hitCollider.GetComponent<SectarianV2>();
            if (sectarianV2 != null)
            {
                sectarianV2.TakeDamage(damage, transform.position);
                continue;
            }

        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Projectiles touching this object are only removed during the one-second parry window.
        if (_isParryActive)
        {
            // NameToLayer returns -1 when no layer has that name, and then only the tag test can
            // match.
            if (collision.gameObject.CompareTag("Projectile") || collision.gameObject.layer == LayerMask.NameToLayer("Projectiles"))
            {
                Destroy(collision.gameObject);
                Debug.Log("Parried a projectile!");
            }
        }
    }


    private void OnDrawGizmosSelected()
    {
        // Nothing is drawn until an attackPoint is assigned.
        if (attackPoint == null)
            return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(attackPoint.position, attackRadius);
    }
    /// <summary>
    /// Puts the scythe back to a ready state with no parry window, without waiting for any timer.
    /// </summary>
    public void ResetState()
    {
        _canAttack = true;
        _isParryActive = false;
        if (parryZone != null)
        {
            parryZone.enabled = false;
        }
        // This stops pending attack, cooldown and parry routines on this component, so none of
        // them later deals its delayed damage or changes the flags set above.
        StopAllCoroutines();
    }
}
