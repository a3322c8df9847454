/*
 * Fires the revolver: a left click shoots one heavy bullet, and holding the right button for
 * holdTimeToBurst seconds fires a burst of lighter ones. Both paths need _canShoot and
 * WeaponManager.Instance.canShoot, so only one shot or burst runs at a time. Each coroutine
 * reopens the gate after its cooldown, or calls ResetState if the gun was hidden meanwhile.
 * FireBullet spawns a bullet plus a trail effect parented to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GunController : MonoBehaviour
{
    public GameObject bulletForRevolver1Prefab;
    public GameObject bulletEffectPrefab;
    public Transform bulletSpawnPoint;

    [Header("Gun Settings")]
    public float fireRateSingleShot = 1.5f;
    public float fireRateBurst = 2.5f;

    public int damageSingleShot = 60;
    public int damageBurst = 13;
    public int burstCount = 6;
    public float holdTimeToBurst = 0.75f;
    public float bulletSpeed = 100f;

    public Image muzzleFlashImage;
    public Sprite[] flashes;

    private bool _canShootSingle = true;
    private bool _canShootBurst = true;
    private bool _isHoldingBurst = false;
    /// <summary>
    /// Seconds the right button has been held while shooting is allowed; cleared whenever the
    /// button is up or shooting is blocked.
    /// </summary>
    private float _burstHoldTimer = 0f;
    private bool _canShoot = true;
    private GunAnimatorController _animatorController;

    [Header("Gun sounds")]
    public AudioSource gunAudioSource;
    public AudioClip singleShotSound;
    public AudioClip burstShotSound;

    void Start()
    {
        _animatorController = GetComponent<GunAnimatorController>();
        if (_animatorController == null)
        {
            Debug.LogError("GunAnimatorController component not found.");
        }
    }

    void Update()
    {
        if (!gameObject.activeInHierarchy) return;

        if (WeaponManager.Instance != null && Input.GetMouseButtonDown(0) && _canShoot && WeaponManager.Instance.canShoot)
        {
            _canShoot = false;
            StartCoroutine(ShootSingle());
        }

        // The else branch also runs during a cooldown, so holding the right button then builds no
        // charge. With the default 0.75, the burst starts about 0.75 seconds after the gate
        // reopens.
        if (WeaponManager.Instance != null && Input.GetMouseButton(1) && _canShoot && WeaponManager.Instance.canShoot)
        {
            if (!_isHoldingBurst)
            {
                _burstHoldTimer += Time.deltaTime;
                if (_burstHoldTimer >= holdTimeToBurst)
                {
                    _isHoldingBurst = true;
                    _canShoot = false;
                    StartCoroutine(ShootBurst());
                }
            }
        }
        else
        {
            _burstHoldTimer = 0f;
            _isHoldingBurst = false;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            _animatorController.PlaySpinnerAnimation();
        }
    }

    IEnumerator ShootSingle()
    {
        if (!gameObject.activeInHierarchy) yield break;

        _animatorController.PlayShootSingleAnimation();
        FireBullet(damageSingleShot);
        WeaponManager.Instance.OnShotFired();

        if (gunAudioSource != null && singleShotSound != null)
        {
            gunAudioSource.PlayOneShot(singleShotSound);
        }

        // The next shot waits fireRateSingleShot seconds.
        yield return new WaitForSeconds(fireRateSingleShot);

        if (gameObject.activeInHierarchy)
        {
            _canShoot = true;
        }
        else
        {
            ResetState();
        }
    }

    IEnumerator ShootBurst()
    {
        if (!gameObject.activeInHierarchy) yield break;

        _animatorController.PlayShootBurstAnimation();

        for (int i = 0; i < burstCount; i++)
        {
            // A gun hidden mid-burst stops firing the remaining bullets.
            if (!gameObject.activeInHierarchy) break;
            FireBullet(damageBurst);
            WeaponManager.Instance.OnShotFired();

            if (gunAudioSource != null && burstShotSound != null)
            {
                gunAudioSource.PlayOneShot(burstShotSound);
            }

            // Shots are spread evenly over fireRateBurst: 2.5 / 6 gives about 0.42 seconds after
            // each of the six bullets. One more second follows before the gate reopens, about 3.5
            // seconds in all.
            yield return new WaitForSeconds(fireRateBurst / burstCount);
        }

        yield return new WaitForSeconds(1f);

        // If the gun is no longer active, ResetState reopens the gate and rebinds the animator
        // instead.
        if (gameObject.activeInHierarchy)
        {
            _canShoot = true;
        }
        else
        {
            ResetState();
        }
        _isHoldingBurst = false;
        _burstHoldTimer = 0f;
    }

    private void FireBullet(int damage)
    {
        StartCoroutine(MuzzleFlash());

        GameObject bullet = Instantiate(bulletForRevolver1Prefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
        // The bullet moves by its own Translate and, when it has a Rigidbody, also by the velocity
        // set below.
        bullet.SetActive(true);
        BulletForRevolver1 bulletScript = bullet.GetComponent<BulletForRevolver1>();
        bulletScript.Initialize(damage, bulletSpeed);
        Vector3 direction = bulletSpawnPoint.forward;
        bullet.transform.forward = direction;
        Rigidbody rb = bullet.GetComponent<Rigidbody>();

        if (rb != null)
            rb.velocity = direction * bulletSpeed;

        GameObject bulletEffect = Instantiate(bulletEffectPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
        // Parenting makes the effect travel with the bullet, and BulletForRevolver1 finds it by
        // its clone name to switch it off on a hit.
        bulletEffect.transform.SetParent(bullet.transform);
        bulletEffect.SetActive(true);
        ParticleSystem particle = bulletEffect.GetComponent<ParticleSystem>();

        if (particle != null && !particle.isPlaying)
            particle.Play();
    }

    private IEnumerator MuzzleFlash()
    {
        // Random.Range with ints excludes the upper bound, so any index of flashes can be picked;
        // the array needs at least one sprite.
        muzzleFlashImage.sprite = flashes[Random.Range(0, flashes.Length)];
        muzzleFlashImage.color = Color.white;
        yield return new WaitForSeconds(0.05f);

        muzzleFlashImage.sprite = null;
        muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
    }

    public void ResetState()
    {
        Debug.Log("GunController resetting state.");
        _canShootSingle = true;
        _canShootBurst = true;
        _isHoldingBurst = false;
        _burstHoldTimer = 0f;

        // This also halts a running MuzzleFlash before it can clear the image, which is why
        // OnDisable clears the flash itself.
        StopAllCoroutines();

        _canShoot = true;

        if (_animatorController != null)
        {
            _animatorController.RebindAnimator();
            // Rebind returns the animator to its default state, and a zero update applies it in
            // this frame.
            _animatorController.UpdateAnimator(0);
        }
    }

    /// <summary>
    /// Switching weapons off stops any shot or burst already running, resets the animator and
    /// clears a flash cut short, so the gun starts fresh when shown again.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("Gun disabled, resetting state.");
        ResetState();
        if (muzzleFlashImage != null)
        {
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
    }

}
