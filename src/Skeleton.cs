/*
 * Drives a ranged enemy that turns to face the player, walks toward them along the ground, dashes
 * backward at random intervals and, within 10 units, fires SandBullet projectiles at the player's
 * recorded position. The isAttacking and isDashing flags, set by coroutines, keep Update from
 * starting a second attack or dash while one runs. Damage lowers both health and a separate
 * 100-point threshold, and crossing either switches the child model to physics ragdoll, after
 * which Update and TakeDamage do nothing.
 */
using System.Collections;
using UnityEngine;

public class Skeleton : MonoBehaviour
{
    [Header("Health Settings")]
    public int maxHealth = 100;
    public int currentHealthSkeleton;

    [Header("Attack Settings")]
    public int damageAmount = 10;
    public float attackCooldown = 2f;
    private float attackRange = 10f;

    [Header("Effects")]
    public GameObject bloodEffectPrefab;
    public GameObject sandEffectPrefab;
    public GameObject screenSandEffectPrefab;
    public GameObject projectilePrefab;

    private bool isAttacking = false;
    private bool isDashing = false;
    private float nextDashTime = 0f;

    public LayerMask whatIsGround;

    [Header("Dash Settings")]
    public float dashDistance = 3f;
    public float dashDuration = 0.5f;
    public float dashCooldownMin = 5f;
    public float dashCooldownMax = 10f;

    [Header("Movement Settings")]
    public float visionRange = 50f;
    public float moveSpeed = 7f;

    private GameObject player;
    private Animator animator;
    private Vector3 lastKnownPlayerPosition;

    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;
    private bool isRagdoll = false;

    private int damageThreshold = 100;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthSkeleton = maxHealth;

        // Находим модель с компонентами Rigidbody и Collider
        GameObject model = transform.Find("Model.010").gameObject;

        // Инициализация компонентов Rigidbody и Collider для рэгдолла
        ragdollBodies = model.GetComponentsInChildren<Rigidbody>();
        ragdollColliders = model.GetComponentsInChildren<Collider>();

        // Limbs start kinematic with collision detection off but colliders left enabled, so the
        // animator rather than physics moves them.
        SetRagdollState(false, true); // Устанавливаем начальное состояние рэгдолла

        animator = GetComponent<Animator>();
        ScheduleNextDash();
    }

    void Update()
    {
        if (isRagdoll) return; // Не выполнять движение и атаку, если активен рэгдолл

        if (player != null)
        {
            float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

            // Поворачиваемся в сторону игрока постоянно
            RotateTowardsPlayer();

            if (distanceToPlayer <= visionRange)
            {
                // ScheduleNextDash runs as soon as the dash starts, so with defaults the next dash
                // comes 5 to 10 seconds after this one begins.
                if (Time.time >= nextDashTime && !isDashing && IsGrounded())
                {
                    StartCoroutine(DashBackward());
                    animator.SetTrigger("SkeletonDash");
                    ScheduleNextDash();
                }

                // While an attack runs, FollowPlayer is still called but only moves the skeleton
                // if the player is out of attack range; otherwise a new AimAndShoot starts.
                if (distanceToPlayer > attackRange || isAttacking)
                {
                    FollowPlayer(distanceToPlayer);
                }
                else if (!isAttacking)
                {
                    lastKnownPlayerPosition = player.transform.position;
                    StartCoroutine(AimAndShoot());
                }
            }
        }
    }

    void ScheduleNextDash()
    {
        nextDashTime = Time.time + Random.Range(dashCooldownMin, dashCooldownMax);
    }

    IEnumerator DashBackward()
    {
        isDashing = true;
        // The target is fixed at the start; each frame moves elapsed/dashDuration of the remaining
        // distance, so the dash eases out and stops early if the ground ray misses.
        Vector3 dashTarget = transform.position - transform.forward * dashDistance;
        float elapsedTime = 0f;

        while (elapsedTime < dashDuration)
        {
            if (!IsGrounded())
            {
                break;
            }
            transform.position = Vector3.Lerp(transform.position, dashTarget, (elapsedTime / dashDuration));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isDashing = false;
    }

    void FollowPlayer(float distanceToPlayer)
    {
        if (distanceToPlayer > attackRange && IsGrounded())
        {
            Vector3 directionToPlayer = (player.transform.position - transform.position).normalized;

            // Рассчитываем позицию скелета на поверхности
            RaycastHit hit;
            if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 10f, whatIsGround))
            {
                // X and Z advance along the direction to the player, at most about 0.117 units per
                // frame at moveSpeed 7 and 60 fps; Y never drops below the current height.
                Vector3 targetPosition = new Vector3(
                    transform.position.x + directionToPlayer.x * moveSpeed * Time.deltaTime,
                    Mathf.Max(hit.point.y, transform.position.y), // Поддерживаем уровень по Y
                    transform.position.z + directionToPlayer.z * moveSpeed * Time.deltaTime
                );

                transform.position = targetPosition;
            }

            if (animator != null && !isDashing)
            {
                animator.SetTrigger("SkeletonWalk");
            }
        }
    }

    void RotateTowardsPlayer()
    {
        if (player != null)
        {
            Vector3 direction = (player.transform.position - transform.position).normalized;
            direction.y = 0; // Игнорируем вертикальный компонент, чтобы скелет не наклонялся вперёд
            Quaternion lookRotation = Quaternion.LookRotation(direction);
            // Slerp by deltaTime*5 closes about a twelfth of the remaining angle per frame at 60
            // fps.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5);
        }
    }

    IEnumerator AimAndShoot()
    {
        // Set first so Update starts no second attack; with defaults the cycle is 1.5 s aim, 0.5 s
        // wind-up and 2 s cooldown, 4 s per shot.
        isAttacking = true;

        yield return new WaitForSeconds(1.5f);

        if (player != null)
        {
            // The target is refreshed after aiming, so the shot goes where the player stood 0.5 s
            // before launch.
            lastKnownPlayerPosition = player.transform.position;
        }

        animator.SetTrigger("SkeletonAttack");

        yield return new WaitForSeconds(0.5f);

        LaunchProjectile();

        yield return new WaitForSeconds(attackCooldown);

        isAttacking = false;
    }

    void LaunchProjectile()
    {
        if (projectilePrefab != null)
        {
            GameObject projectile = Instantiate(projectilePrefab, transform.position, Quaternion.identity);
            SandBullet bullet = projectile.GetComponent<SandBullet>();
            // Speed is passed as 20 here, replacing the bullet's own speed value.
            bullet.Initialize(lastKnownPlayerPosition, damageAmount, 20.0f, screenSandEffectPrefab);
        }
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        if (isRagdoll) return;

        currentHealthSkeleton -= amount;
        // The threshold starts at 100 and is separate from health: with maxHealth 150, 100 damage
        // ragdolls the skeleton at 50 health without calling Die.
        damageThreshold -= amount;

        ShowBloodEffect(hitPoint);

        if (damageThreshold <= 0 || currentHealthSkeleton <= 0)
        {
            ActivateRagdoll();
        }

        if (currentHealthSkeleton <= 0)
        {
            Die();
        }
    }

    void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            Quaternion effectRotation = Quaternion.Euler(-90f, 0, 0);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, effectRotation);
            ParticleSystem ps = bloodEffect.GetComponent<ParticleSystem>();
            // The spawned effect is destroyed after its duration only when it has a ParticleSystem
            // on its root.
            if (ps != null)
            {
                Destroy(bloodEffect, ps.main.duration);
            }
        }
    }

    void ActivateRagdoll()
    {
        isRagdoll = true;
        SetRagdollState(true, false);

        if (animator != null)
        {
            animator.enabled = false;
        }

        // With the root body kinematic and its collider off, only the limb bodies take part in
        // physics.
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.isKinematic = true;  // Отключаем физическое движение основного коллайдера
        rb.detectCollisions = false; // Отключаем обнаружение столкновений основного коллайдера
        GetComponent<Collider>().enabled = false; // Отключаем основной коллайдер
    }

    void SetRagdollState(bool state, bool keepCollidersEnabled = false)
    {
        foreach (Rigidbody rb in ragdollBodies)
        {
            rb.isKinematic = !state;
            rb.detectCollisions = state;
        }
        foreach (Collider col in ragdollColliders)
        {
            col.enabled = keepCollidersEnabled ? true : state;
        }
    }

    void Die()
    {
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }

        // Остановить все процессы
        StopAllCoroutines();
    }

    private bool IsGrounded()
    {
        // Grounded means something on whatIsGround lies within 1 unit below the pivot.
        return Physics.Raycast(transform.position, Vector3.down, 1f, whatIsGround);
    }
}
