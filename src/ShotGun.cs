/*
 * Fires a projectile shotgun on a left click. The Shoot coroutine is gated by a time-based
 * cooldown and a running flag. It notifies WeaponManager, triggers the animation, plays the sound
 * and flash, spawns pelletCount BulletShotgun pellets with random spread, and then checks for
 * nearby ground to push the player. Each pellet that touches a Player-tagged collider also calls
 * PlayerJump. After shootCooldown seconds the flags are cleared; if the object went inactive,
 * ResetState and OnDisable restore firing and the flash instead.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using UnityEngine.UI;
public class Shotgun : MonoBehaviour
{
    [Header("Shotgun Settings")]
    public GameObject bulletPrefab;
    public GameObject bulletEffectPrefab;
    public Transform bulletSpawnPoint;
    public int pelletCount = 8;
    public float pelletDamage = 30f;
    public float spreadAngle = 15f;
    public float bulletSpeed = 100f;
    /// <summary>
    /// Tags matched exactly against colliders near the barrel in CheckGroundHit.
    /// </summary>
    private string[] groundTags = { "Sand", "Cave", "Flesh", "Rock", "Iron", "Wood", "Canyon" };
    public float jumpRadius = 10f;
    /// <summary>
    /// Impulse passed to AddForce, so the player's speed changes by jumpForce divided by its mass.
    /// </summary>
    public float jumpForce = 5f;

    [Header("Muzzle Flash Settings")]
    public Image muzzleFlashImage;
    public Sprite[] flashes;

    [Header("Player Jump Settings")]
    public LayerMask whatIsGround;
    public Rigidbody playerRigidbody;

    [Header("Animation Settings")]
    public Animator animator;

    private bool _canShoot = true;
    /// <summary>
    /// Used both as the minimum time between shots and as the wait in Shoot; ResetState sets it
    /// back to 1.
    /// </summary>
    public float shootCooldown = 1f;
    private float lastShootTime = 0f;

    private bool isCoroutineRunning = false;

    [Header("Gun sounds")]
    public AudioSource gunAudioSource;
    public AudioClip singleShotSound;

    void Start()
    {
        // A global physics setting, so no objects on the Bullet layer collide with each other,
        // whether they come from this gun or any other.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bullet"), LayerMask.NameToLayer("Bullet")); // Игнорировать столкновения между пулями
    }

    void Update()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (WeaponManager.Instance != null && WeaponManager.Instance.canShoot && gameObject.activeInHierarchy && Input.GetMouseButtonDown(0) && _canShoot && !isCoroutineRunning)
        {
            Debug.Log("Left mouse button clicked, starting shotgun shoot coroutine.");
            StartCoroutine(Shoot());
        }
    }

    public IEnumerator Shoot()
    {
        // Cooldown check by timestamp: a shot at Time.time 10 with shootCooldown 1 blocks further
        // shots until 11.
        if (!gameObject.activeInHierarchy || Time.time - lastShootTime < shootCooldown || isCoroutineRunning)
        {
            Debug.LogWarning("Shotgun cannot shoot because cooldown or coroutine is running.");
            yield break;
        }

        // While set, Update starts no new shot; it is cleared only after the wait or in
        // ResetState.
        isCoroutineRunning = true;
        lastShootTime = Time.time;
        _canShoot = false; // Запрещаем выстрелы до завершения текущего выстрела и перезарядки

        Debug.Log("Shotgun starting to shoot.");
        WeaponManager.Instance.OnShotFired();

        // Запускаем анимацию выстрела
        if (animator != null)
        {
            animator.SetTrigger("ShotgunShoot1");
        }

        // Воспроизводим звук выстрела
        if (gunAudioSource != null && singleShotSound != null)
        {
            gunAudioSource.PlayOneShot(singleShotSound);
        }

        // Вспышка выстрела
        StartCoroutine(MuzzleFlash());

        // Выстреливаем пули
        for (int i = 0; i < pelletCount; i++)
        {
            // Проверяем, активен ли все еще объект, перед каждым выстрелом
            if (!gameObject.activeInHierarchy)
            {
                ResetState();
                yield break;
            }
            // The loop has no yield, so all pellets are spawned in the same frame.
            ShootPellet();
        }

        // Runs once per shot after the pellets are out, so a single shot gives at most one ground
        // push.
        CheckGroundHit();

        // Задержка перед следующим выстрелом
        yield return new WaitForSeconds(shootCooldown);

        // Восстановление возможности стрельбы только если оружие все еще активно
        if (gameObject.activeInHierarchy)
        {
            _canShoot = true;
            isCoroutineRunning = false;
            Debug.Log("Shotgun ready to shoot again.");
        }
        else
        {
            ResetState();
        }
    }

    void ShootPellet()
    {
        if (bulletPrefab == null)
        {
            Debug.LogError("Bullet prefab is missing!");
            return;
        }

        // Создаем пулю с учетом разброса
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
        // The clone_ prefix is what BulletShotgun.OnDestroy looks for when logging.
        bullet.name = "clone_" + bullet.name;

        // Направляем пулю с учетом разброса
        Vector3 spreadAngles = new Vector3(UnityEngine.Random.Range(-spreadAngle, spreadAngle), UnityEngine.Random.Range(-spreadAngle, spreadAngle), 0);
        // The offsets are angles in degrees, turned in the barrel's frame so the spread follows
        // its orientation.
        Vector3 finalDirection = bulletSpawnPoint.rotation * Quaternion.Euler(spreadAngles) * Vector3.forward;

        // The prefab must carry BulletShotgun or this line throws; Initialize also starts the
        // pellet's timed destroy.
        bullet.GetComponent<BulletShotgun>().Initialize(pelletDamage, finalDirection);

        // Установка скорости пули
        Rigidbody bulletRb = bullet.GetComponent<Rigidbody>();
        if (bulletRb != null)
        {
            // BulletShotgun.Update also translates the pellet along the same direction at its own
            // speed, so both moves act on it.
            bulletRb.velocity = finalDirection.normalized * bulletSpeed;
        }

        // Инстанцирование эффекта рядом с физическим объектом
        if (bulletEffectPrefab != null)
        {
            GameObject bulletEffect = Instantiate(bulletEffectPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
            bulletEffect.name = "clone_" + bulletEffect.name;
            // Parented to the bullet, the effect follows it and is destroyed with it.
            bulletEffect.transform.SetParent(bullet.transform);
            bulletEffect.SetActive(true);

            ParticleSystem ps = bulletEffect.GetComponent<ParticleSystem>();
            if (ps != null && !ps.isPlaying)
            {
                ps.Play();
            }
        }
    }

    void CheckGroundHit()
    {
        // Используем OverlapSphere для проверки объектов в радиусе возле оружия
        Collider[] hitColliders = Physics.OverlapSphere(bulletSpawnPoint.position, jumpRadius);

        foreach (var hitCollider in hitColliders)
        {
            // The return stops at the first match, so one shot pushes the player once.
            if (groundTags.Contains(hitCollider.tag))
            {
                PlayerJump(); // Подбрасывание игрока
                return;
            }
        }
    }

    /// <summary>
    /// Pushes along this object's forward, not upward: with jumpForce 5 and a 1 kg Rigidbody the
    /// player gains 5 units per second forward. Does nothing when playerRigidbody is unassigned.
    /// </summary>
    public void PlayerJump()
    {
        if (playerRigidbody != null)
        {
            // Направление вперёд, куда смотрит игрок
            Vector3 jumpDirection = transform.forward;
            // Добавляем силу только вперёд
            playerRigidbody.AddForce(jumpDirection * jumpForce, ForceMode.Impulse);
        }
    }

    IEnumerator MuzzleFlash()
    {
        if (muzzleFlashImage != null && flashes.Length > 0)
        {
            muzzleFlashImage.sprite = flashes[UnityEngine.Random.Range(0, flashes.Length)];
            muzzleFlashImage.color = Color.white;
            yield return new WaitForSeconds(0.05f);
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    IEnumerator Reload()
    {
        yield return new WaitForSeconds(shootCooldown);
        _canShoot = true;
    }

    public void ResetState()
    {
        Debug.Log("Shotgun resetting state."); // Лог сброса состояния
        _canShoot = true;

        if (isCoroutineRunning)
        {
            StopAllCoroutines();
            isCoroutineRunning = false;
            Debug.Log("Shotgun stopped all coroutines."); // Лог остановки корутин
        }

        // With lastShootTime at 0 the timestamp check passes once Time.time reaches shootCooldown,
        // so the gun can fire right away.
        lastShootTime = 0f;
        // Any shootCooldown set in the inspector is replaced by 1 here.
        shootCooldown = 1f;
    }

    /// <summary>
    /// Disabling mid-shot resets the gun, so it can fire right away once it is enabled again, and
    /// clears a flash cut short.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("Shotgun disabled, resetting state."); // Лог отключения объекта
        ResetState();
        if (muzzleFlashImage != null)
        {
            muzzleFlashImage.sprite = null;
            muzzleFlashImage.color = new Color(0f, 0f, 0f, 0f);
        }
    }
}
