/*
 * Melee enemy that walks straight at the player within visionRange, snapping onto the ground below
 * it, and plays an attack every attackCooldown seconds inside attackRange. Damage comes through a
 * hitbox object. While attackObject is active, an immediate sphere overlap check and trigger
 * contacts with the player each call PlayerHp.TakeDamage. TakeDamage lowers health and, at zero or
 * below, turns the enemy into a ragdoll and disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SectarianV2 : MonoBehaviour
{
    public int maxHealth = 135;
    public int currentHealthSectarianv2;
    public GameObject bloodEffectPrefab;
    public int damageAmount = 15;
    public float attackCooldown = 1.5f;
    public float attackRange = 1.5f;
    public float visionRange = 50f;
    public float moveSpeed = 7f;

    public ParticleSystem deathEffect;

    private GameObject player;
    private Animator animator;
    private bool isAttacking = false;

    private bool isRagdoll = false;
    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;
    private GameObject skeleton;

    public GameObject attackObject;
    private Collider attackCollider;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthSectarianv2 = maxHealth;

        skeleton = transform.Find("Model.012").gameObject;
        ragdollBodies = skeleton.GetComponentsInChildren<Rigidbody>();
        ragdollColliders = skeleton.GetComponentsInChildren<Collider>();
        // Unlike the ragdoll setup elsewhere, the bone colliders are also off until the ragdoll
        // starts.
        SetRagdollState(false);

        animator = GetComponent<Animator>();

        // Обеспечим нахождение компонента Collider на attackObject при старте
        if (attackObject != null)
        {
            attackCollider = attackObject.GetComponent<Collider>();
            // The hitbox starts inactive, so OnTriggerEnter and the gizmo treat the enemy as not
            // swinging.
            attackObject.SetActive(false);  // Отключаем по умолчанию
        }
    }

    private void Update()
    {
        if (isRagdoll || player == null) return;

        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

        // The attack check comes before the vision check, so inside attackRange the enemy never
        // moves, only attacks.
        if (distanceToPlayer <= attackRange)
        {
            StopAndAttack();
        }
        else if (distanceToPlayer <= visionRange)
        {
            ChasePlayer();
        }
        else
        {
            animator.SetBool("IsWalking", false);
        }
    }

    private void ChasePlayer()
    {
        if (isAttacking) return;

        Vector3 direction = (player.transform.position - transform.position).normalized;
        direction.y = 0;

        RaycastHit hit;
        // The ray starts 2 units above the enemy and reaches 5 units down, so it finds ground up
        // to 3 units below the origin. If it misses, the enemy does not move this frame but still
        // turns and plays the walk animation.
        if (Physics.Raycast(transform.position + Vector3.up * 2, Vector3.down, out hit, 5f, LayerMask.GetMask("whatIsGround")))
        {
            Vector3 newPosition = transform.position + direction * moveSpeed * Time.deltaTime;
            // The enemy keeps to the ground below it, up a rise and down a ledge alike.
            newPosition.y = hit.point.y;
            transform.position = newPosition;
        }

        RotateTowardsPlayer();
        animator.SetBool("IsWalking", true);
    }

    private void StopAndAttack()
    {
        animator.SetBool("IsWalking", false);
        if (!isAttacking)
        {
            // The flag blocks both a new attack and chasing until ResetAttack clears it
            // attackCooldown seconds later, 1.5 s by default.
            isAttacking = true;
            animator.SetTrigger("Attack");
            StartCoroutine(ResetAttack());
        }
    }

    private IEnumerator ResetAttack()
    {
        yield return new WaitForSeconds(attackCooldown);
        isAttacking = false;
    }

    public void EnableAttackObject()
    {
        if (attackObject != null)
        {
            attackObject.SetActive(true);
            Debug.Log("Attack Object Enabled");
            // One immediate overlap check runs when the hitbox turns on, so a player already
            // standing inside it is hit at once.
            CheckForPlayerInAttackRange();
        }
    }
    private void TryDealDamage()
    {
        // Measures only the distance between root positions against attackRange, without using the
        // hitbox.
        if (Vector3.Distance(player.transform.position, transform.position) <= attackRange)
        {
            var playerHp = player.GetComponent<PlayerHp>();
            if (playerHp != null)
            {
                playerHp.TakeDamage(damageAmount);
                Debug.Log("Урон нанесён через TryDealDamage");
            }
        }
    }



    public void DisableAttackObject()
    {
        if (attackObject != null)
        {
            attackObject.SetActive(false);
            Debug.Log("Attack Object Disabled");
        }
    }





    private void OnTriggerEnter(Collider other)
    {
        // Trigger contacts count only while the hitbox is active, so touching the player between
        // swings deals nothing.
        if (attackObject != null && attackObject.activeSelf && other.CompareTag("Player"))
        {
            Debug.Log("Player hit by attack object");
            var playerHp = other.gameObject.GetComponent<PlayerHp>();
            if (playerHp != null)
            {
                playerHp.TakeDamage(damageAmount);
            }
        }
    }

    private IEnumerator AttackDuration()
    {
        float attackDuration = 0.5f; // Время атаки
        float checkInterval = 0.1f;  // Интервал проверки
        float elapsed = 0f;

        // EnableAttackObject already performs one check, before the loop adds its own.
        EnableAttackObject(); // Включить точку атаки

        while (elapsed < attackDuration)
        {
            // elapsed advances by the fixed step instead of real time, giving roughly five checks
            // over the 0.5 s window. Each check that finds the player deals damageAmount again.
            elapsed += checkInterval;

            // Проверяем, попали ли в область атаки на каждом интервале
            CheckForPlayerInAttackRange();

            yield return new WaitForSeconds(checkInterval);
        }

        DisableAttackObject(); // Выключить точку атаки
    }

    private void CheckForPlayerInAttackRange()
    {
        if (attackCollider == null) return;

        // Проверка игрока, который находится в пределах зоны атаки
        Vector3 attackCenter = attackCollider.bounds.center;
        // The sphere radius is half the diagonal of the collider's world bounds, so it encloses
        // the whole box. Extents of 0.5 on each axis give about 0.87.
        float attackRadius = attackCollider.bounds.extents.magnitude;

        Collider[] hits = Physics.OverlapSphere(attackCenter, attackRadius);
        foreach (var hit in hits)
        {
            GameObject target = hit.gameObject;

            // Проверяем по слою и по тегу
            if (target.layer == LayerMask.NameToLayer("Player") && target.CompareTag("Player"))
            {
                // A collider passes only with both the layer named Player and the Player tag.
                Debug.Log("Player detected in attack range (layer+tag)");

                PlayerHp playerHp = target.GetComponent<PlayerHp>();
                if (playerHp != null)
                {
                    playerHp.TakeDamage(damageAmount);  // Наносим урон
                }
            }
        }
    }






    private void OnDrawGizmos()
    {
        // Отображение точки атаки (сфера)
        if (attackCollider != null)
        {
            // attackCollider is assigned in Start, so this sphere appears only in play mode. It is
            // red while the hitbox is active and grey otherwise.
            Gizmos.color = (attackObject != null && attackObject.activeSelf) ? Color.red : Color.gray;
            Gizmos.DrawWireSphere(attackCollider.bounds.center, attackCollider.bounds.extents.magnitude);
        }
    }

    private void RotateTowardsPlayer()
    {
        Vector3 direction = (player.transform.position - transform.position).normalized;
        direction.y = 0;
        // Snaps to face the player instantly each frame, with no smoothing.
        transform.rotation = Quaternion.LookRotation(direction);
    }

    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        if (isRagdoll) return;

        currentHealthSectarianv2 -= amount;
        ShowBloodEffect(hitPoint);

        // There is no separate damage threshold here. Only health reaching zero or below ends the
        // enemy.
        if (currentHealthSectarianv2 <= 0)
        {
            ActivateRagdoll();
        }
    }

    private void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            Quaternion rotation = Quaternion.Euler(-90f, 0f, 0f);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, rotation);
            // Removed after a fixed 2 seconds, regardless of the effect's own duration.
            Destroy(bloodEffect, 2f);
        }
    }

    private void ActivateRagdoll()
    {
        isRagdoll = true;
        SetRagdollState(true);
        if (animator != null)
        {
            animator.enabled = false;
        }

        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            // The root body is frozen and its collider turned off, so only the bone bodies fall
            // and collide.
            rb.isKinematic = true;
            rb.detectCollisions = false;
        }

        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
        }

        if (deathEffect != null)
        {
            deathEffect.Stop();
            // The death effect's GameObject is destroyed 0.2 seconds after stopping.
            Destroy(deathEffect.gameObject, 0.2f);
        }

        // Disabling the component stops Update and further reactions. Coroutines already running,
        // such as ResetAttack, still finish.
        this.enabled = false;
    }

    private void SetRagdollState(bool state)
    {
        foreach (var rb in ragdollBodies)
        {
            rb.isKinematic = !state;
            rb.detectCollisions = state;
        }

        foreach (var col in ragdollColliders)
        {
            col.enabled = state;
        }
    }
}
