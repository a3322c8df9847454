using System.Collections;
using UnityEngine;

/// <summary>
/// Enemy that throws an axe from range, walks toward the player at mid range and swings up close;
/// dies into a ragdoll when health reaches zero.
/// </summary>
public class SandHangMan : MonoBehaviour
{
    public GameObject bloodEffectPrefab;
    public GameObject mainAxe;
    public int MaxHealthSandHangMan = 375;
    public int currentHealthSandHangMan;
    private GameObject player;
    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;
    private bool isRagdoll = false;
    private GameObject skeleton;

    public GameObject axePrefab;
    public Transform attackPoint;  // Точка атаки топором
    public Transform throwAxePoint; // Точка для броска топора

    public float throwCooldown = 5f;  // Время перезарядки для топора
    public float throwDuration = 2f;  // Длительность удержания топора до его броска
    public float meleeAttackCooldown = 4f;  // Время перезарядки для ближней атаки
    public float meleeAttackDuration = 2f;  // Длительность удержания топора до его броска
    public int meleeDamage = 30;
    public int throwDamage = 30;

    private bool isThrowing = false;  // Флаг броска топора
    private bool isAttacking = false;  // Флаг ближней атаки

    public float visionRange = 20f;  // Дальность обнаружения игрока
    public float closeRange = 15f;  // Дистанция для броска
    public float meleeRange = 3f;  // Дистанция для ближней атаки
    public float damageInterval = 2f;
    private Animator animator;
    private Coroutine damageCoroutine;


    private Axe activeAxeScript; // Сохранённый скрипт топора

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthSandHangMan = MaxHealthSandHangMan;

        // Автоматическое получение всех Rigidbody и Collider на скелете
        Transform skeletonTransform = transform.Find("Model.002");
        if (skeletonTransform != null)
        {
            skeleton = skeletonTransform.gameObject;
            ragdollBodies = skeleton.GetComponentsInChildren<Rigidbody>();
            ragdollColliders = skeleton.GetComponentsInChildren<Collider>();
        }
        else
        {
            Debug.LogError("Скелет не найден!");
        }

        // Отключаем ragdoll-эффект
        SetRagdollState(false, true);

        animator = GetComponent<Animator>();

        if (player == null)
        {
            Debug.LogError("Player object is not found.");
        }
    }


    private void Update()
    {
        // Dead enemies and scenes without a tagged player skip all AI.
        if (isRagdoll || player == null) return;

        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

        // Если игрок вне зоны обнаружения
        if (distanceToPlayer > visionRange)
        {
            ActivateIdle();
            return;
        }

        // Если игрок далеко (до 20 м), враг использует Бросок
        if (distanceToPlayer >= closeRange && distanceToPlayer <= visionRange)
        {
            if (!isThrowing)
            {
                // isThrowing stays true for throwDuration plus throwCooldown (7 s by default), so
                // only one throw coroutine runs at a time.
                StartCoroutine(ThrowAxe());
            }
        }
        // Если игрок подходит ближе (от 15 до 3 м), враг начинает следовать
        else if (distanceToPlayer < closeRange && distanceToPlayer >= meleeRange)
        {
            FollowPlayer();
        }
        // Если игрок слишком близко (3 м), враг атакует
        else if (distanceToPlayer <= meleeRange && !isAttacking)
        {
            StartCoroutine(MeleeAttack());
        }
    }

    private void ActivateIdle()
    {
        if (animator != null)
        {
            animator.SetTrigger("idle");
        }
    }

    private void FollowPlayer()
    {
        if (animator != null)
        {
            animator.SetTrigger("walk");
        }

        // Направление к игроку
        Vector3 direction = (player.transform.position - transform.position).normalized;
        transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));

        // Перемещение к игроку
        transform.position += direction * Time.deltaTime * 3f; // 3f = скорость следования
    }

    private IEnumerator ThrowAxe()
    {
        isThrowing = true;
        // Uses animator without a null check, unlike ActivateIdle and FollowPlayer.
        animator.SetTrigger("attack2");

        // Удерживаем топор для задержки броска
        yield return new WaitForSeconds(throwDuration);




        GameObject axe = Instantiate(axePrefab, throwAxePoint.position, throwAxePoint.rotation);
        activeAxeScript = axe.GetComponent<Axe>();

        if (activeAxeScript != null)
        {
            Debug.Log("Axe " + axe.name + " created for throw attack.");
            // The scale is doubled on the new instance only; the prefab keeps its size.
            axe.transform.localScale *= 2f;
            // The target is the player's position at release; later movement is not tracked.
            activeAxeScript.Launch(player.transform.position, throwDamage, false, true);
        }
        else
        {
            Debug.LogError("Axe script not found on the axe prefab.");
        }


        // Перезарядка для следующего броска
        yield return new WaitForSeconds(throwCooldown);
        // The flag is cleared only after the cooldown, so the throw range is ignored until then.
        isThrowing = false;
    }

    private IEnumerator MeleeAttack()
    {
        isAttacking = true;


        animator.SetTrigger("attack1"); // Анимация атаки



        // Задержка перед ударом
        yield return new WaitForSeconds(0.5f);




        // Создаём топор для удара
        GameObject axe = Instantiate(axePrefab, attackPoint.position, Quaternion.identity);
        activeAxeScript = axe.GetComponent<Axe>();

        if (activeAxeScript != null)
        {
            Debug.Log("Axe " + axe.name + " created for melee attack.");
            axe.transform.localScale *= 2f;
            activeAxeScript.Launch(player.transform.position, meleeDamage, true, false);
        }
        else
        {
            Debug.LogError("Axe script not found on the axe prefab.");
        }

        // Перезарядка для следующей атаки
        yield return new WaitForSeconds(meleeAttackCooldown);
        isAttacking = false;
    }


    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        // Hits after death are ignored, so Die runs only once.
        if (isRagdoll)
        {
            return;
        }
        currentHealthSandHangMan -= amount;
        ShowBloodEffect(hitPoint);
        
        if (currentHealthSandHangMan <= 0)
        {
            Die();
        }

    }


    private void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            // Поворачиваем эффект так, чтобы он был нормален к поверхности
            Quaternion rotation = Quaternion.Euler(-90f, 0f, 0f);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, rotation);
            ParticleSystem particleSystem = bloodEffect.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                // The effect is destroyed after one cycle of the particle system; without a
                // ParticleSystem the instance is never destroyed.
                Destroy(bloodEffect, particleSystem.main.duration);
            }
        }
    }

    private void Die()
    {
        // A throw or swing still being wound up is dropped; ragdoll, then the held axe is switched off.
        StopAllCoroutines();
        ActivateRagdoll();

        if (mainAxe != null)
        {
            Debug.Log("Deactivating main axe: " + mainAxe.name);
            Axe axeScript = mainAxe.GetComponent<Axe>();
            if (axeScript != null)
            {
                axeScript.DeactivateAxe();
            }
        }
    }

    /// <summary>
    /// Physics takes over the bones once the animator is off and the bodies are no longer
    /// kinematic.
    /// </summary>
    private void ActivateRagdoll()
    {
        isRagdoll = true;
        animator.enabled = false;
        // Включаем все Rigidbody и Collider для ragdoll-эффекта
        foreach (var rb in ragdollBodies)
        {
            rb.isKinematic = false;
        }

        foreach (var col in ragdollColliders)
        {
            col.enabled = true;
        }

        // Если скелет существует, убедимся, что он активен
        if (skeleton != null)
        {
            skeleton.SetActive(true);
        }
    }

    /// <summary>
    /// state true hands the bones to physics; false keeps them kinematic and hides the skeleton
    /// object.
    /// </summary>
    private void SetRagdollState(bool state, bool keepCollidersEnabled = false)
    {
        foreach (var rb in ragdollBodies)
        {
            rb.isKinematic = !state;
        }

        foreach (var col in ragdollColliders)
        {
            col.enabled = state || keepCollidersEnabled;
        }

        // Скрываем или показываем скелет в зависимости от состояния ragdoll
        if (skeleton != null)
        {
            // Hiding the skeleton with state false also hides its colliders, whatever
            // keepCollidersEnabled says.
            skeleton.SetActive(state);
        }
    }

}
