/*
 * Drives an enemy that walks straight at the object tagged Player and stops within
 * stoppingDistance to run a timed aim-then-fire coroutine through its Gun. It turns its skeleton
 * into a physics ragdoll once enough damage has built up. Start caches the player, the skeleton's
 * rigidbodies and colliders, and the Gun; Update does nothing until all of them exist. The
 * isShooting flag, set and cleared only by ShootAtPlayer, lets just one shot cycle run at a time.
 * TakeDamage is the public entry for hits: it lowers health and a ragdoll threshold and spawns
 * blood each time, and the ragdoll and death paths shut down movement, colliders and the gun.
 */
using UnityEngine;
using UnityEngine.AI;

public class Cowboy : MonoBehaviour
{
    public int MaxHealthCowboy = 175; // Максимальное здоровье
    /// <summary>
    /// Private and fixed at 175, so it does not follow MaxHealthCowboy if that is changed in the
    /// inspector. With the defaults both counters fall together, and the ragdoll triggers on the
    /// same hit that empties health.
    /// </summary>
    private int damageThreshold = 175; // Порог урона для рэгдолла
    public float aimTime = 1.5f; // Время прицеливания
    public float shootCooldown = 2f; // Время до следующего выстрела
    public float visionRange = 15f; // Радиус видимости
    public float stoppingDistance = 5f; // Дистанция остановки
    public float moveSpeed = 3.5f; // Скорость передвижения
    public GameObject bloodEffectPrefab; // Эффект крови
    public int currentHealthCowboy; // Текущее здоровье

    private GameObject player;
    private NavMeshAgent agent;

    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;

    private bool isRagdoll;

    private GameObject skeleton;

    public GameObject cowboyGun; // Объект с компонентом Gun
    private Gun cowboyGunComponent; // Кэшированный компонент

    private bool isShooting; // Флаг, чтобы не начинать новый выстрел до завершения текущей анимации
    private Vector3 lastSeenPlayerPosition; // Последняя известная позиция игрока

    private Animator animator;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthCowboy = MaxHealthCowboy;

        // Looks only for a direct child named Model.002. The rigidbodies and colliders under it
        // are the bones that SetRagdollState toggles.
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

        // The bones start kinematic and without collision detection while their colliders stay
        // enabled, so physics does not move them until the ragdoll is activated.
        SetRagdollState(false, true); // Отключаем рэгдолл, но оставляем коллайдеры активными

        if (cowboyGun != null)
        {
            // The back reference to this cowboy is set only when a Gun component is found. Without
            // it cowboyGunComponent stays null and Update idles every frame.
            cowboyGunComponent = cowboyGun.GetComponent<Gun>();
            if (cowboyGunComponent == null)
            {
                Debug.LogError("Не удалось найти компонент Gun на назначенном объекте оружия.");
            }
            else
            {
                Debug.Log("Компонент Gun успешно найден.");
                // Передача ссылки на владельца
                cowboyGunComponent.owner = this;
            }
        }
        else
        {
            Debug.LogError("Объект оружия не назначен ковбою!");
        }

        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // While any of these conditions holds, the warning is logged once per frame, and the
        // cowboy neither moves, turns nor shoots.
        if (isRagdoll || player == null || cowboyGunComponent == null) // Проверяем наличие игрока и оружия
        {
            Debug.LogWarning("Ковбой не может действовать: Ragdoll активен или цель/оружие не назначены.");
            return;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

        // With the defaults, a player 10 units away is chased, one 4 units away is attacked, and
        // one 20 units away is only turned toward, because the rotation below runs at any
        // distance.
        if (distanceToPlayer <= visionRange)
        {
            lastSeenPlayerPosition = player.transform.position; // Запоминаем позицию игрока

            if (distanceToPlayer <= stoppingDistance)
            {
                StopAndAttack(); // Начинаем атаку, если игрок в пределах stoppingDistance
            }
            else
            {
                ChasePlayer(); // Преследуем игрока, если он за stoppingDistance
            }
        }
        RotateTowardsPlayer(); // Поворачиваемся к игроку
    }

    private void ChasePlayer()
    {
        // Просто перемещаем ковбоя в сторону игрока без навигации
        Vector3 direction = (player.transform.position - transform.position).normalized;
        // The transform is moved directly with no pathfinding. The direction keeps its vertical
        // component, so height differences are closed as well.
        transform.position += direction * moveSpeed * Time.deltaTime;

        if (animator != null)
            animator.SetBool("isMoving", true);
    }

    private void StopAndAttack()
    {
        // Если ковбой не атакует, начинаем атаку
        if (animator != null)
        {
            animator.SetBool("isMoving", false);
        }

        // This is called every frame while the player is in stopping range, so this guard is what
        // keeps a single ShootAtPlayer coroutine alive. One cycle lasts aimTime plus
        // shootCooldown, which is 3.5 seconds with the defaults.
        if (!isShooting)
        {
            StartCoroutine(ShootAtPlayer());
        }
    }

    private void RotateTowardsPlayer()
    {
        Vector3 direction = (player.transform.position - transform.position).normalized;
        // Flattening after normalising leaves a vector shorter than one, which LookRotation
        // accepts. It limits the turn to yaw, so the cowboy does not tilt toward a player above or
        // below it.
        direction.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        // A factor of deltaTime times 5 closes a fraction of the remaining angle each frame,
        // giving an eased turn rather than a fixed turn speed. At 60 frames per second each frame
        // covers about 8 percent of the gap.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    private System.Collections.IEnumerator ShootAtPlayer()
    {
        isShooting = true;

        // Анимация прицеливания
        yield return new WaitForSeconds(aimTime);

        // After aiming, range is checked again against visionRange, not stoppingDistance, so a
        // player who backed off but stayed within 15 units is still shot. The shot aims at the
        // player's position now, not where the player stood when aiming began.
        if (player != null && Vector3.Distance(transform.position, player.transform.position) <= visionRange)
        {
            // Убедитесь, что cowboyGunComponent инициализирован
            if (cowboyGunComponent != null)
            {
                Debug.Log("Ковбой атакует игрока.");
                cowboyGunComponent.Fire(player.transform.position); // Передаем позицию игрока
                if (animator != null)
                    animator.SetTrigger("Attack");
            }
            else
            {
                Debug.LogError("Оружие не инициализировано.");
            }
        }
        else
        {
            Debug.LogWarning("Игрок вышел за пределы радиуса видимости.");
        }

        // The cooldown runs even when no shot was fired, so isShooting blocks a new cycle for the
        // full shootCooldown.
        yield return new WaitForSeconds(shootCooldown);

        isShooting = false;
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        // Once the ragdoll is active, every later hit is ignored, including its blood effect and
        // death check.
        if (isRagdoll) return;

        // Example with the defaults: hits of 100 and then 80 take health from 175 to 75 and then
        // to -5, and the threshold falls the same way. The second hit therefore activates the
        // ragdoll first and then calls Die within the same call.
        currentHealthCowboy -= amount;
        damageThreshold -= amount;

        ShowBloodEffect(hitPoint);

        if (damageThreshold <= 0)
        {
            ActivateRagdoll();
        }

        if (currentHealthCowboy <= 0)
        {
            Die();
        }
    }

    private void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            // Pitching -90 degrees about X turns the effect's forward axis straight up, whatever
            // surface was hit.
            Quaternion rotation = Quaternion.Euler(-90, 0, 0);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, rotation);
            ParticleSystem ps = bloodEffect.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                // Only an instance that carries a ParticleSystem is scheduled for removal, after
                // that system's configured duration.
                Destroy(bloodEffect, ps.main.duration);
            }
        }
    }

    private void ActivateRagdoll()
    {
        Debug.Log("Активация ragdoll...");
        // Set first so that Update and TakeDamage return early from now on.
        isRagdoll = true;

        // Остановка всех компонентов перед активацией ragdoll
        SetRagdollState(true, false); // Включаем рэгдолл и отключаем коллайдеры основного объекта

        if (agent != null)
        {
            agent.enabled = false; // Отключаем агент
        }

        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            // Disabling the Animator stops it from writing bone poses over the physics-driven
            // bones.
            animator.enabled = false; // Отключаем аниматор
        }

        Rigidbody mainRigidbody = GetComponent<Rigidbody>();
        if (mainRigidbody != null)
        {
            // The root body is frozen and excluded from collisions, so only the bone rigidbodies
            // are simulated.
            mainRigidbody.isKinematic = true; // Делаем кинематическим, чтобы исключить дальнейшие действия
            mainRigidbody.detectCollisions = false; // Отключаем коллайдеры
        }

        // Отключение основного коллайдера
        Collider mainCollider = GetComponent<Collider>();
        if (mainCollider != null)
        {
            mainCollider.enabled = false;
        }
    }
    /// <summary>
    /// keepCollidersEnabled affects colliders only: when it is true every bone collider is enabled
    /// whatever state is. The rigidbodies always follow state.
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

    /// <summary>
    /// Reached from TakeDamage once health is zero or less. With the default values,
    /// ActivateRagdoll has already run on the same hit.
    /// </summary>
    private void Die()
    {
        // A shot still being aimed is dropped.
        StopAllCoroutines();

        // Отключаем основной коллайдер
        Collider mainCollider = GetComponent<Collider>();
        if (mainCollider != null)
        {
            mainCollider.enabled = false;
        }

        // Отключаем навигацию
        if (agent != null)
        {
            agent.enabled = false;
        }

        // Выключаем стрельбу
        if (cowboyGunComponent != null)
        {
            // DeactivateGun makes the gun's GameObject inactive.
            cowboyGunComponent.DeactivateGun();
        }
    }
}
