/*
 * Fires a hitscan shotgun. A left or right click, when WeaponManager allows it and no shot is
 * cooling down, starts a coroutine that blocks further shots, plays the matching animation, casts
 * the pellet rays, reports the shot to WeaponManager and re-enables firing after
 * fireRateSingleShot seconds. The right button doubles the ray range. Each ray that hits damages
 * at most one enemy component on the hit object, tried in a fixed order. ResetState stops any shot
 * in progress and makes the gun ready at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class GunController2 : MonoBehaviour
{
    [Header("Gun Settings")]
    public float fireRateSingleShot = 1.5f;
    /// <summary>
    /// Applied in full by every pellet that hits, with no falloff over distance, so eight pellets
    /// on one enemy deal 960.
    /// </summary>
    public int damageShotgun1 = 120;
    public int pelletCount = 8;
    public float maxRange = 40f;
    /// <summary>
    /// Maximum random offset in degrees on each axis, drawn separately for every pellet.
    /// </summary>
    public float spread = 3f;
    private bool _canShoot = true;
    public Image muzzleFlashImage;
    public Sprite[] flashes;
    private GunAnimatorController2 _animatorController;

    private void Start()
    {
        _animatorController = GetComponent<GunAnimatorController2>();
        if (_animatorController == null)
        {
            Debug.LogError("GunAnimatorController2 component not found.");
        }
    }

    void Update()
    {
        // A left click wins over a right click in the same frame, and the return skips the
        // right-button check.
        if (WeaponManager.Instance != null && Input.GetMouseButtonDown(0) && _canShoot && WeaponManager.Instance.canShoot)
        {
            StartCoroutine(ShootLBM());
            return;
        }
        if (WeaponManager.Instance != null && Input.GetMouseButtonDown(1) && _canShoot && WeaponManager.Instance.canShoot)
        {
            StartCoroutine(ShootRBM());
        }
    }

    /// <summary>
    /// Stopping the coroutines also cancels a pending muzzle flash, so the flash image is cleared
    /// here.
    /// </summary>
    public void ResetState()
    {
        _canShoot = true;
        StopAllCoroutines();
        if (muzzleFlashImage != null)
        {
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    IEnumerator ShootLBM()
    {
        // StartCoroutine runs this body up to the first yield at once, so the flag is already
        // false when Update continues.
        _canShoot = false;
        _animatorController.PlayShootLBMAnimation();
        Shoot(false);
        WeaponManager.Instance.OnShotFired();
        // Both buttons share this cooldown, 1.5 seconds by default.
        yield return new WaitForSeconds(fireRateSingleShot);
        // Never reached if ResetState stops the coroutine during the wait, which is why ResetState
        // sets the flag itself.
        _canShoot = true;
    }

    IEnumerator ShootRBM()
    {
        _canShoot = false;
        _animatorController.PlayShootRBMAnimation();
        Shoot(true);
        WeaponManager.Instance.OnShotFired();
        yield return new WaitForSeconds(fireRateSingleShot); // Задержка, чтобы соответствовать скорости анимации
        _canShoot = true;
    }

    void Shoot(bool isRightMouseButton)
    {
        StartCoroutine(MuzzleFlash());
        // With the default 40 the left button reaches 40 units and the right button 80.
        float range = isRightMouseButton ? maxRange * 2 : maxRange; // Увеличиваем максимальное расстояние для ПКМ

        for (int i = 0; i < pelletCount; i++)
        {
            // The offsets are angles in degrees, so with spread 3 each pellet stays within a few
            // degrees of the barrel direction.
            Vector3 spreadAngles = new(Random.Range(-spread, spread), Random.Range(-spread, spread), Random.Range(-spread, spread));

            // The spread is applied in the gun's local frame before its rotation, and the ray runs
            // along local -Z (Vector3.back) rather than forward.
            Vector3 direction = transform.rotation * Quaternion.Euler(spreadAngles) * Vector3.back;
            direction.Normalize();

            RaycastHit hit;
            // Only the first collider on the ray is reported, so an enemy behind any other
            // collider takes no damage from that pellet.
            if (Physics.Raycast(transform.position, direction, out hit, range))
            {
                Debug.Log("Hit: " + hit.transform.name);

                // The chain stops at the first matching type; a hit on anything else is only
                // logged.
                EnemyHealth2 enemy = hit.transform.GetComponent<EnemyHealth2>();
                if (enemy != null)
                {
                    int damageToApply = damageShotgun1;
                    enemy.TakeDamage(damageToApply, hit.point);
                    Debug.Log($"Damage: {damageToApply}");
                }
                else
                {
                    Fantom fantomEnemy = hit.transform.GetComponent<Fantom>();
                    if (fantomEnemy != null)
                    {
                        int damageToApply = damageShotgun1;
                        fantomEnemy.TakeDamage(damageToApply, hit.point);
                        Debug.Log($"Damage: {damageToApply}");
                    }
                    else
                    {
                        Fantom2 fantom2Enemy = hit.transform.GetComponent<Fantom2>();
                        if (fantom2Enemy != null)
                        {
                            int damageToApply = damageShotgun1;
                            fantom2Enemy.TakeDamage(damageToApply, hit.point);
                            Debug.Log($"Damage: {damageToApply}");
                        }
                        else
                        {
                            Cowboy cowboyEnemy = hit.transform.GetComponent<Cowboy>();
                            if (cowboyEnemy != null)
                            {
                                int damageToApply = damageShotgun1;
                                cowboyEnemy.TakeDamage(damageToApply, hit.point);
                                Debug.Log($"Damage: {damageToApply}");
                            }
                            else
                            {
                                SandHangMan SandHangManEnemy = hit.transform.GetComponent<SandHangMan>();
                                if (SandHangManEnemy != null)
                                {
                                    int damageToApply = damageShotgun1;
                                    SandHangManEnemy.TakeDamage(damageToApply, hit.point);
                                    Debug.Log($"Damage: {damageToApply}");
                                }
                                else
                                {
                                    CowboyMiniBoss CowboyMiniBossEnemy = hit.transform.GetComponent<CowboyMiniBoss>();
                                    if (CowboyMiniBossEnemy != null)
                                    {
                                        int damageToApply = damageShotgun1;
                                        CowboyMiniBossEnemy.TakeDamage(damageToApply, hit.point);
                                        Debug.Log($"Damage: {damageToApply}");
                                    }
                                    else
                                    {
                                        Skeleton SkeletonEnemy = hit.transform.GetComponent<Skeleton>();
                                        if (SkeletonEnemy != null)
                                        {
                                            int damageToApply = damageShotgun1;
                                            SkeletonEnemy.TakeDamage(damageToApply, hit.point);
                                            Debug.Log($"Damage: {damageToApply}");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows a random sprite for 0.05 seconds, then hides the image with fully transparent black;
    /// it needs muzzleFlashImage assigned and at least one sprite in flashes.
    /// </summary>
    IEnumerator MuzzleFlash()
    {
        muzzleFlashImage.sprite = flashes[Random.Range(0, flashes.Length)];
        muzzleFlashImage.color = Color.white;
        yield return new WaitForSeconds(0.05f);
        muzzleFlashImage.sprite = null;
        muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
    }
}
