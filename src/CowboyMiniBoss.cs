/*
 * Runs a tougher cowboy enemy that has an on-screen health bar and a timed death sequence. Start
 * caches the player, the skeleton bones and the GunMiniBoss, then shows and fills the health UI.
 * Update chases the player, stops within stoppingDistance and runs one aim-then-fire coroutine at
 * a time. Each TakeDamage call spawns blood and animates the bar toward the new health fraction.
 * When health reaches zero, Die sets isDead, plays the death animation, drains and later hides the
 * bar, and disables the gun; after two seconds it spawns a death effect and deactivates the boss.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class CowboyMiniBoss : MonoBehaviour
{
    public int MaxHealthCowboyMiniBoss = 300;
    private int damageThreshold = 300;                 
    public float aimTime = 1.5f;
    public float shootCooldown = 2f;
    public float visionRange = 15f;
    public float stoppingDistance = 5f;
    public float moveSpeed = 3.5f;
    public GameObject bloodEffectPrefab;
    public int currentHealthCowboyMiniBoss;

    private GameObject player;
    private NavMeshAgent agent;

    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;

    private bool isRagdoll;

    private GameObject skeleton;

    public GameObject cowboyMiniBossGun;
    /// <summary>
    /// The owner field of this GunMiniBoss receives this component in Start.
    /// </summary>
    private GunMiniBoss cowboyMiniBossGunComponent;

    private bool isShooting;
    private Vector3 lastSeenPlayerPosition;

    private Animator animator;

    // UI: Ссылки на объекты UI
    public GameObject healthBarUI;       // Родительский объект хелсбара (для активации/деактивации)
    /// <summary>
    /// Shows current health as a fill fraction from 0 to 1, animated by LerpHealthUI.
    /// </summary>
    public UnityEngine.UI.Image dynamicHealthImage; // Изображение с анимированным заполнением
    public GameObject extraStaticUI;     // Объект с статичным UI (например, имя или дополнительная картинка)

    // Корутина для анимации изменения fillAmount
    private Coroutine healthLerpCoroutine;
    
    // Точка спавна эффекта смерти
    public Transform deathEffectSpawnPoint;
    // Префаб эффекта смерти
    public GameObject deathEffectPrefab;
    // Флаг смерти
    private bool isDead = false;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthCowboyMiniBoss = MaxHealthCowboyMiniBoss;

        skeleton = transform.Find("Model.002")?.gameObject; // Присваивание skeleton

        if (skeleton != null)
        {
            ragdollBodies = skeleton.GetComponentsInChildren<Rigidbody>();
            ragdollColliders = skeleton.GetComponentsInChildren<Collider>();
        }
        else
        {
            Debug.LogError("Скелет не найден!");
        }

        // The bones start kinematic with their colliders left enabled, as in the basic cowboy.
        SetRagdollState(false, true); // Отключаем рэгдолл, но оставляем коллайдеры активными

        if (cowboyMiniBossGun != null)
        {
            cowboyMiniBossGunComponent = cowboyMiniBossGun.GetComponent<GunMiniBoss>();
            if (cowboyMiniBossGunComponent == null)
            {
                Debug.LogError("Не удалось найти компонент GunMiniBoss на назначенном объекте оружия.");
            }
            else
            {
                cowboyMiniBossGunComponent.owner = this;
            }
        }
        else
        {
            Debug.LogError("Объект оружия не назначен ковбою!");
        }

        animator = GetComponent<Animator>();

        // Активируем Health UI для босса
        if (healthBarUI != null)
            healthBarUI.SetActive(true);
        // The bar starts full, matching currentHealthCowboyMiniBoss, which was just set to the
        // maximum.
        if (dynamicHealthImage != null)
            dynamicHealthImage.fillAmount = 1f; // Обеспечиваем, что хелсбар полный
        if (extraStaticUI != null)
            extraStaticUI.SetActive(true);
    }

    void Update()
    {
        // Once Die has set isDead, the boss stops moving, turning and starting shots. Unlike the
        // basic cowboy, it logs nothing while it idles.
        if (isDead || isRagdoll || player == null || cowboyMiniBossGunComponent == null)
            return;

        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

        // The range logic matches the basic cowboy: with the defaults, 10 units means chase, 4
        // units means attack, and 20 units means only turning.
        if (distanceToPlayer <= visionRange)
        {
            lastSeenPlayerPosition = player.transform.position;

            if (distanceToPlayer <= stoppingDistance)
            {
                StopAndAttack();
            }
            else
            {
                ChasePlayer();
            }
        }
        RotateTowardsPlayer();
    }

    private void ChasePlayer()
    {
        // This logs on every frame the boss spends chasing.
        Debug.Log("MiniBoss moving towards player.");
        Vector3 direction = (player.transform.position - transform.position).normalized;
        transform.position += direction * moveSpeed * Time.deltaTime;

        if (animator != null)
            animator.SetBool("isMoving", true);
    }

    private void StopAndAttack()
    {
        if (animator != null)
            animator.SetBool("isMoving", false);

        // isShooting allows only one ShootAtPlayer cycle at a time, and each cycle takes aimTime
        // plus shootCooldown.
        if (!isShooting)
        {
            StartCoroutine(ShootAtPlayer());
        }
    }

    private void RotateTowardsPlayer()
    {
        Vector3 direction = (player.transform.position - transform.position).normalized;
        direction.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    private System.Collections.IEnumerator ShootAtPlayer()
    {
        isShooting = true;

        yield return new WaitForSeconds(aimTime);

        // After aiming, range is checked again against visionRange, and the shot aims at the
        // player's current position. If the player has left, no shot is fired, but the cooldown
        // below still runs.
        if (player != null && Vector3.Distance(transform.position, player.transform.position) <= visionRange)
        {
            if (cowboyMiniBossGunComponent != null)
            {
                cowboyMiniBossGunComponent.Fire(player.transform.position);
                if (animator != null)
                    animator.SetTrigger("Attack");
            }
        }

        yield return new WaitForSeconds(shootCooldown);

        isShooting = false;
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        // Hits after death are ignored, so Die runs only once.
        if (isDead)
            return;

        currentHealthCowboyMiniBoss -= amount;
        damageThreshold -= amount;

        ShowBloodEffect(hitPoint);
        // The damage amount is passed on, but the bar's target comes from current health, not from
        // that amount.
        UpdateHealthUI(amount); // Обновляем UI хелсбара

        if (currentHealthCowboyMiniBoss <= 0)
        {
            Die();
        }
    }

    private void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            Quaternion rotation = Quaternion.Euler(-90, 0, 0);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, rotation);
            ParticleSystem ps = bloodEffect.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                Destroy(bloodEffect, ps.main.duration);
            }
        }
    }

    private void UpdateHealthUI(int damage)
    {
        // The target is health divided by the maximum, clamped to 0..1. With a maximum of 300, a
        // 45-point hit gives 255 / 300 = 0.85, and negative health gives 0.
        if (dynamicHealthImage != null)
        {
            // Обновляем fillAmount с анимацией через корутину для более плавного изменения
            float targetFill = Mathf.Clamp01((float)currentHealthCowboyMiniBoss / MaxHealthCowboyMiniBoss);
            // A running animation is stopped before a new one starts, so two coroutines never
            // write fillAmount at once. Because the new one starts from the value currently shown,
            // rapid hits chain without a jump.
            if (healthLerpCoroutine != null)
                StopCoroutine(healthLerpCoroutine);
            healthLerpCoroutine = StartCoroutine(LerpHealthUI(targetFill));
        }
    }
    
    // Корутина для плавного изменения fillAmount
    private IEnumerator LerpHealthUI(float targetFill)
    {
        // Captured when the coroutine starts, so an interrupted animation continues from its
        // partial value.
        float startFill = dynamicHealthImage.fillAmount;
        float duration = 0.6f;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // SmoothStep eases the normalised time in and out over 0.6 seconds before Lerp maps it
            // between the start and target fill.
            dynamicHealthImage.fillAmount = Mathf.Lerp(startFill, targetFill, Mathf.SmoothStep(0f, 1f, elapsed / duration));
            elapsed += Time.deltaTime;
            yield return null;
        }
        // The loop exits with elapsed at or past duration without drawing the end value, so the
        // final fill is set explicitly.
        dynamicHealthImage.fillAmount = targetFill;
    }

    /// <summary>
    /// Rigidbodies follow state, while colliders are forced on when keepCollidersEnabled is true.
    /// </summary>
    private void SetRagdollState(bool state, bool keepCollidersEnabled = false)
    {
        foreach (Rigidbody body in ragdollBodies)
        {
            body.isKinematic = !state;
            body.detectCollisions = state;
        }

        foreach (Collider col in ragdollColliders)
        {
            col.enabled = keepCollidersEnabled ? true : state;
        }
    }

    private void Die()
    {
        // Set first so that TakeDamage and Update stop acting before the death sequence starts.
        isDead = true;
        // This cancels any shot in progress and the running health animation. Every coroutine the
        // death sequence needs is started after this line, so none of them is cancelled by it.
        StopAllCoroutines();

        // Проигрываем анимацию смерти
        if (animator != null)
        {
            animator.SetTrigger("CowboyMiniBossDeath");
            animator.SetBool("isMoving", false);
            // Clearing a pending Attack trigger keeps a queued attack from playing over the death
            // animation.
            animator.ResetTrigger("Attack");
        }
        
        // Плавно опустошаем хелсбар
        if (dynamicHealthImage != null)
        {
            if (healthLerpCoroutine != null)
                StopCoroutine(healthLerpCoroutine);
            // Drains the bar from its current value to zero over 0.6 seconds.
            healthLerpCoroutine = StartCoroutine(LerpHealthUI(0f));
        }
        
        // Hides the bar after one second, by which time the 0.6-second drain has finished.
        StartCoroutine(DeactivateHealthUIAfterDelay());
        // Деактивируем оружие, если оно активно
        if (cowboyMiniBossGunComponent != null)
        {
            // Makes the gun's GameObject inactive.
            cowboyMiniBossGunComponent.DeactivateGun();
        }
        
        // СТАРТУЕМ корутину для спавна и деактивации
        StartCoroutine(HandleDeathEffectAndDeactivation());
    }

    // Корутина, которая ждет 1.8 секунды, затем спавнит эффект, ждёт ещё немного и деактивирует объект
    private System.Collections.IEnumerator HandleDeathEffectAndDeactivation()
    {
        // Ждем 1.8 секунды (достаточно времени для анимации смерти)
        yield return new WaitForSeconds(1.8f);
            
        // Проверяем, заданы ли префаб эффекта смерти и точка спавна
        if (deathEffectPrefab != null && deathEffectSpawnPoint != null)
        {
            // The effect spawns 1.8 seconds after Die, at the spawn point, with no rotation. The
            // boss is deactivated 0.2 seconds later, two seconds in total, which also ends any of
            // its coroutines still running.
            GameObject effect = Instantiate(deathEffectPrefab, deathEffectSpawnPoint.position, Quaternion.identity);
            ParticleSystem ps = effect.GetComponent<ParticleSystem>();
            // The effect is a separate object, so deactivating the boss does not remove it. Only
            // an effect that has a ParticleSystem is destroyed automatically, after that system's
            // duration.
            if (ps != null)
            {
                // Уничтожаем эффект после его проигрывания
                Destroy(effect, ps.main.duration);
            }
        }
        else
        {
            Debug.LogWarning("Death effect prefab или spawn point не назначены!");
        }
            
        // Ждем 0.2 секунды перед деактивацией
        yield return new WaitForSeconds(0.2f);
            
        // Деактивируем объект
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Started by Die; it waits one second, then hides both the bar container and the static UI.
    /// </summary>
    private IEnumerator DeactivateHealthUIAfterDelay()
    {
        // Ждем, чтобы UI оставался на экране дольше
        yield return new WaitForSeconds(1f);
        if (healthBarUI != null)
            healthBarUI.SetActive(false);
        if (extraStaticUI != null)
            extraStaticUI.SetActive(false);
    }

    /// <summary>
    /// Waits three seconds, then destroys the boss GameObject.
    /// </summary>
    private IEnumerator RemoveAfterDeath()
    {
        yield return new WaitForSeconds(3f); // Ожидаем проигрывания анимации смерти
        Destroy(gameObject); // Удаляем босса
    }
}
