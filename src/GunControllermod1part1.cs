/*
 * Fires a projectile revolver shot on a right click while WeaponManager allows shooting and no
 * shot is cooling down. The Shoot coroutine blocks further shots, plays the animation and sound,
 * spawns a bullet through FireBullet, shows the muzzle flash and reports the shot to
 * WeaponManager. After fireRate seconds it re-enables firing, or resets if the object went
 * inactive. ResetState and OnDisable return the flags and animator to their starting state so the
 * gun can fire again at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GunControllermod1part1 : MonoBehaviour
{
    [Header("Gun Settings")]
    public float fireRate = 1f;
    public int damage = 60;
    public float bulletSpeed = 100f;
    public GameObject bulletPrefab;
    public Transform bulletSpawnPoint;
    public Image muzzleFlashImage;
    public Sprite[] flashes;
    private bool _canShoot = true;
    private bool _isShooting;

    [Header("Animation Settings")]
    public GameObject revolvermodificator1;
    private GunAnimatorControllerMod1part1 _animatorGunAnimatorControllerMod1part1;

    [Header("Gun sounds")]
    public AudioSource gunAudioSource;
    public AudioClip ShotSound;

    private void Start()
    {
        // revolvermodificator1 must be assigned in the inspector, because a missing reference
        // throws here instead of logging.
        _animatorGunAnimatorControllerMod1part1 = revolvermodificator1.GetComponent<GunAnimatorControllerMod1part1>();
        if (_animatorGunAnimatorControllerMod1part1 == null)
        {
            Debug.LogError("GunAnimatorControllerMod1part1 component not found on revolvermodificator1.");
        }
    }

    private void Update()
    {
        if (!gameObject.activeInHierarchy || !_canShoot)
        {
            return;
        }

        if (WeaponManager.Instance != null && Input.GetMouseButtonDown(1) && WeaponManager.Instance.canShoot)
        {
            StartCoroutine(Shoot());
        }
    }

    private IEnumerator Shoot()
    {
        if (!gameObject.activeInHierarchy || !_canShoot)
        {
            yield break;
        }

        _isShooting = true;
        // Cleared before the first yield, so clicks in the following frames are ignored until the
        // wait ends.
        _canShoot = false;

        if (_animatorGunAnimatorControllerMod1part1 != null)
        {
            _animatorGunAnimatorControllerMod1part1.PlayShoot1mod1Animation();
        }

        if (gunAudioSource != null && ShotSound != null)
        {
            gunAudioSource.PlayOneShot(ShotSound);
        }

        FireBullet(damage);

        StartCoroutine(MuzzleFlash());
        if (WeaponManager.Instance != null)
        {
            WeaponManager.Instance.OnShotFired();
        }

        // One second between shots with the default fireRate.
        yield return new WaitForSeconds(fireRate);
        if (gameObject.activeInHierarchy)
        {
            _canShoot = true;
        }
        else
        {
            ResetState();
        }
        _isShooting = false;
    }

    private void FireBullet(int damage)
    {
        // The bullet starts at the spawn point's position and rotation; SetActive(true) makes it
        // run even when the prefab is stored inactive.
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
        bullet.SetActive(true);
        BulletForRevolver1 bulletScript = bullet.GetComponent<BulletForRevolver1>();
        if (bulletScript != null)
        {
            bulletScript.Initialize(damage, bulletSpeed);
        }
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Velocity along the spawn point's forward, 100 units per second by default; skipped
            // when the prefab has no Rigidbody.
            rb.velocity = bulletSpawnPoint.forward * bulletSpeed;
        }
    }

    private IEnumerator MuzzleFlash()
    {
        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        muzzleFlashImage.sprite = flashes[Random.Range(0, flashes.Length)];
        muzzleFlashImage.color = Color.white;

        yield return new WaitForSeconds(0.05f);

        // The image is left as it is when the object is inactive; OnDisable clears it in that
        // case.
        if (gameObject.activeInHierarchy)
        {
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    public void ResetState()
    {
        Debug.Log("GunControllerMod1Part1 resetting state.");
        // The flags are restored here because StopAllCoroutines ends a waiting Shoot before it can
        // restore them.
        _canShoot = true;
        _isShooting = false;
        StopAllCoroutines();

        if (_animatorGunAnimatorControllerMod1part1 != null)
        {
            _animatorGunAnimatorControllerMod1part1.ResetAllTriggers();
            _animatorGunAnimatorControllerMod1part1.RebindAnimator();
            _animatorGunAnimatorControllerMod1part1.UpdateAnimator(0f); // Force update to initial state
        }
    }

    /// <summary>
    /// Deactivation stops a pending shot and flash, so the shooting flags and the flash are reset
    /// here along with the animator.
    /// </summary>
    private void OnDisable()
    {
        Debug.Log("GunControllerMod1Part1 disabled, resetting state.");
        _canShoot = true;
        _isShooting = false;
        if (muzzleFlashImage != null)
        {
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
        if (_animatorGunAnimatorControllerMod1part1 != null)
        {
            _animatorGunAnimatorControllerMod1part1.ResetAllTriggers();
            _animatorGunAnimatorControllerMod1part1.RebindAnimator();
            _animatorGunAnimatorControllerMod1part1.UpdateAnimator(0f); // Force update to initial state
        }
    }
}
