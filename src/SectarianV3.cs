/*
 * Simpler melee enemy without NavMesh or ragdoll. Inside visionRange it slides toward the player
 * in a straight line. Within attackRange it runs a timed attack that switches attackObject on
 * briefly, and OnTriggerEnter damages the player only during that window. When health reaches
 * zero, Die stops the enemy, plays deathEffect and removes the object after four seconds.
 */
using System.Collections;
using UnityEngine;

public class SectarianV3 : MonoBehaviour
{
    [Header("Ссылки")]
    public GameObject bloodEffectPrefab;
    public ParticleSystem deathEffect;
    public GameObject attackObject; // Область атаки

    [Header("Характеристики врага")]
    public int maxHealth = 135;
    public int damageAmount = 15;
    public float attackCooldown = 1.5f;
    public float attackRange = 2f;
    public float visionRange = 30f;
    public float moveSpeed = 5f;

    private int currentHealth;
    private GameObject player;
    private Animator animator;
    private bool isAttacking = false;
    private bool isDead = false;

    private Collider attackCollider;

    private void Start()
    {
        currentHealth = maxHealth;
        player = GameObject.FindGameObjectWithTag("Player");
        animator = GetComponent<Animator>();

        if (attackObject != null)
        {
            attackCollider = attackObject.GetComponent<Collider>();
            attackObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (isDead || player == null) return;

        float distance = Vector3.Distance(transform.position, player.transform.position);

        // The distance includes height, so a player standing 2 units straight above is already in
        // attackRange.
        if (distance <= attackRange)
        {
            TryAttack();
        }
        else if (distance <= visionRange)
        {
            MoveTowardsPlayer();
        }
        else
        {
            animator.SetBool("IsWalking", false);
        }
    }

    private void MoveTowardsPlayer()
    {
        if (isAttacking) return;

        Vector3 dir = (player.transform.position - transform.position).normalized;
        // With y zeroed, the enemy moves only horizontally and never follows slopes or steps. At
        // moveSpeed 5 and 60 fps it covers about 0.08 units per frame.
        dir.y = 0;

        transform.position += dir * moveSpeed * Time.deltaTime;
        transform.rotation = Quaternion.LookRotation(dir);
        animator.SetBool("IsWalking", true);
    }

    public void EnableAttackCollider()
    {
        // These public toggles do the same switching that AttackRoutine performs on its own timer.
        if (attackObject != null)
            attackObject.SetActive(true);
    }

    public void DisableAttackCollider()
    {
        if (attackObject != null)
            attackObject.SetActive(false);
    }


    private void TryAttack()
    {
        if (!isAttacking)
        {
            isAttacking = true;
            animator.SetTrigger("Attack");
            StartCoroutine(AttackRoutine());
        }
    }

    private IEnumerator AttackRoutine()
    {
        yield return new WaitForSeconds(0.2f); // Задержка перед хитбоксом
        if (attackObject != null)
            attackObject.SetActive(true);

        yield return new WaitForSeconds(0.3f); // Длительность удара
        if (attackObject != null)
            attackObject.SetActive(false);

        // The full cycle is 0.2 s wind-up, 0.3 s hitbox, then the rest of attackCooldown. With the
        // default 1.5 s that rest is 1.0 s, so one attack starts every 1.5 s.
        yield return new WaitForSeconds(attackCooldown - 0.5f);
        isAttacking = false;
    }



    private void OnTriggerEnter(Collider other)
    {
        // All three conditions must hold, so only contacts during an active swing count.
        if (!isAttacking || attackObject == null || !attackObject.activeSelf)
            return;

        if (other.CompareTag("Player"))
        {
            var playerHp = other.GetComponent<PlayerHp>();
            if (playerHp != null)
            {
                playerHp.TakeDamage(damageAmount);
                Debug.Log("Сектариан нанес урон игроку");
            }
        }
    }


    public void TakeDamage(int amount, Vector3 hitPoint)
    {
        if (isDead) return;

        currentHealth -= amount;
        ShowBlood(hitPoint);

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void ShowBlood(Vector3 point)
    {
        // Spawned without rotation and never destroyed by this code.
        if (bloodEffectPrefab)
            Instantiate(bloodEffectPrefab, point, Quaternion.identity);
    }

    private void Die()
    {
        isDead = true;
        // Disabling the animator freezes the pose where it was at the moment of death.
        animator.enabled = false;
        // A swing still being wound up is dropped, so its hitbox never comes back on.
        StopAllCoroutines();

        if (deathEffect != null)
            deathEffect.Play();

        // The hitbox is switched off in case death came while it was already active.
        if (attackObject != null)
            attackObject.SetActive(false);

        // During these 4 seconds isDead makes Update and TakeDamage return early.
        Destroy(gameObject, 4f);
    }
}
