/*
 * Melee enemy that chases the player over a NavMesh once within visionRange, stops at attackRange
 * and then hurts the player every damageInterval seconds through a coroutine. Update drives
 * FollowPlayer and HandleAttack each frame. HandleAttack and the collision callbacks share
 * isAttacking and damageCoroutine to start and stop that damage loop. Incoming hits go through
 * TakeDamage, which switches to a ragdoll once accumulated damage or health runs out. From then on
 * isRagdoll halts all behaviour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Sectarian : MonoBehaviour
{
    public GameObject bloodEffectPrefab;
    public int MaxHealthSectarian = 100;
    public int currentHealthSectarian;

    private GameObject player;
    private Rigidbody[] ragdollBodies;
    private Collider[] ragdollColliders;
    private bool isRagdoll = false;
    private GameObject skeleton;
    /// <summary>
    /// Damage budget kept apart from health: the ragdoll starts once total damage taken reaches
    /// 100, even if MaxHealthSectarian is set higher.
    /// </summary>
    private int damageThreshold = 100;

    public int damageAmount = 25;
    public float damageInterval = 2f;
    private Coroutine damageCoroutine;
    private Animator animator;
    private float attackRange = 1f;
    private bool isAttacking = false;

    public float visionRange = 50f;

    public LayerMask whatIsGround;

    public ParticleSystem deathEffect;

    private NavMeshAgent navAgent;
    public float moveSpeed = 7f;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        currentHealthSectarian = MaxHealthSectarian;

        // Bone bodies and colliders come from the child named Model.012. At start the bodies are
        // kinematic and ignore collisions, while keepCollidersEnabled leaves the bone colliders
        // on.
        skeleton = transform.Find("Model.012").gameObject;
        ragdollBodies = skeleton.GetComponentsInChildren<Rigidbody>();
        ragdollColliders = skeleton.GetComponentsInChildren<Collider>();
        SetRagdollState(false, true);
        animator = GetComponent<Animator>();

        navAgent = GetComponent<NavMeshAgent>();
        if (navAgent != null)
        {
            navAgent.speed = moveSpeed;
            // Stopping at attackRange makes the agent halt at the distance where HandleAttack
            // begins attacking.
            navAgent.stoppingDistance = attackRange;
        }
        else
        {
            Debug.LogError("NavMeshAgent не найден на объекте " + gameObject.name);
        }
    }

    private void Update()
    {
        if (!isRagdoll && player != null)
        {
            float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
            // Beyond visionRange the agent only stops. The animation triggers are left as they
            // were.
            if (distanceToPlayer <= visionRange)
            {
                FollowPlayer();
                HandleAttack();

                if (animator != null)
                {
                    // These triggers are set again every frame while the player is in view, not
                    // just when the range state changes.
                    if (distanceToPlayer > attackRange)
                    {
                        animator.SetTrigger("StartWalking");
                    }
                    else
                    {
                        animator.SetTrigger("StopWalking");
                    }
                }
            }
            else
            {
                if (navAgent != null)
                {
                    navAgent.isStopped = true;
                }
            }
        }
    }

    private void FollowPlayer()
    {
        if (navAgent == null) return;

        if (Vector3.Distance(transform.position, player.transform.position) > attackRange)
        {
            navAgent.isStopped = false;
            navAgent.SetDestination(player.transform.position);
        }
        else
        {
            navAgent.isStopped = true;
        }

        // Rotation runs in both branches, so the enemy keeps facing the player while it stands
        // still to attack.
        RotateTowardsPlayer();
    }

    private void RotateTowardsPlayer()
    {
        Vector3 direction = (player.transform.position - transform.position).normalized;
        // Flattening to the horizontal plane keeps the body upright when the player stands higher
        // or lower.
        direction.y = 0;

        Quaternion targetRotation = Quaternion.LookRotation(direction);
        // Slerp with Time.deltaTime * 5 closes a fraction of the remaining angle each frame, about
        // a twelfth at 60 fps, so turning eases out rather than snapping.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }

    private void HandleAttack()
    {
        if (animator == null) return;

        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

        if (distanceToPlayer <= attackRange && !isAttacking)
        {
            animator.SetTrigger("Attack");
            // isAttacking must be true before the coroutine starts. StartCoroutine runs its first
            // step at once and the loop tests this flag, so it would end immediately otherwise.
            isAttacking = true;
            // A player without PlayerHp gets a loop that only waits and deals no damage.
            damageCoroutine = StartCoroutine(DamagePlayerOverTime(player.GetComponent<PlayerHp>()));
        }
        else if (distanceToPlayer > attackRange && isAttacking)
        {
            if (damageCoroutine != null)
            {
                StopCoroutine(damageCoroutine);
                damageCoroutine = null;
            }
            isAttacking = false;
        }
    }




    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        if (isRagdoll)
        {
            return;
        }
        currentHealthSectarian -= amount;
        damageThreshold -= amount;
        ShowBloodEffect(hitPoint);

        // Example: with MaxHealthSectarian 150, hits of 60 and 50 leave health at 40 but
        // damageThreshold at -10. The body ragdolls without Die being called, and every later hit
        // returns early on isRagdoll.
        if (damageThreshold <= 0 || currentHealthSectarian <= 0)
        {
            ActivateRagdoll();
        }

        if (currentHealthSectarian <= 0)
        {
            Die();
        }

    }

    private void ShowBloodEffect(Vector3 hitPoint)
    {
        if (bloodEffectPrefab != null)
        {
            // Euler -90 on X turns the effect's forward axis to world up, whatever surface was
            // hit.
            Quaternion rotation = Quaternion.Euler(-90f, 0f, 0f);
            GameObject bloodEffect = Instantiate(bloodEffectPrefab, hitPoint, rotation);
            ParticleSystem particleSystem = bloodEffect.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                // Without a ParticleSystem on the prefab, the spawned effect is not destroyed
                // here.
                Destroy(bloodEffect, particleSystem.main.duration);
            }
        }
    }

    private void ActivateRagdoll()
    {
        Debug.Log("Activating ragdoll...");
        // Set first, so Update and TakeDamage stop reacting from this frame on.
        isRagdoll = true;
        SetRagdollState(true);
        if (animator != null)
        {
            // The animator is turned off so it no longer drives the bone transforms the physics
            // now moves.
            animator.enabled = false;
        }

        if (navAgent != null)
        {
            navAgent.enabled = false;
        }

        // The root body is frozen and its collider switched off, so only the bone bodies take part
        // in the physics.
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
            rb.detectCollisions = false;
        }

        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
        }
    }

    private void SetRagdollState(bool state, bool keepCollidersEnabled = false)
    {
        foreach (var rb in ragdollBodies)
        {
            rb.isKinematic = !state;
            rb.detectCollisions = state;
        }

        foreach (var col in ragdollColliders)
        {
            // With keepCollidersEnabled true, the colliders are on regardless of state. With
            // false, they follow state.
            col.enabled = keepCollidersEnabled ? true : state;
        }
    }
    private void Die()
    {
        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
        }

        if (damageCoroutine != null)
        {
            // Die always follows ActivateRagdoll in TakeDamage, so this cleanup runs on an already
            // ragdolled body.
            StopCoroutine(damageCoroutine);
        }

        if (animator != null)
        {
            animator.SetTrigger("StopWalking");
        }

        if (navAgent != null)
        {
            navAgent.isStopped = true;
            navAgent.enabled = false;
        }

        if (deathEffect != null)
        {
            deathEffect.Stop();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Guarded by damageCoroutine, so touching the player while a loop already runs does
            // not start a second one.
            if (damageCoroutine == null)
            {
                damageCoroutine = StartCoroutine(DamagePlayerOverTime(collision.gameObject.GetComponent<PlayerHp>()));
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (damageCoroutine != null)
            {
                StopCoroutine(damageCoroutine);
                damageCoroutine = null;
                // isAttacking is cleared only when a loop was running. That lets HandleAttack
                // start a new attack on the next close approach.
                isAttacking = false;
            }
        }
    }

    private IEnumerator DamagePlayerOverTime(PlayerHp playerHp)
    {
        while (isAttacking)
        {
            if (playerHp != null)
            {
                // Damage lands once immediately and then every damageInterval seconds. The loop
                // ends when the player is farther than attackRange or isAttacking turns false.
                if (!(Vector3.Distance(transform.position, player.transform.position) <= attackRange))
                {
                    yield break;
                }
                playerHp.TakeDamage(damageAmount);
            }
            yield return new WaitForSeconds(damageInterval);
        }
    }
}
