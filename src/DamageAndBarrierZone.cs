using UnityEngine;

/// <summary>
/// Damages the player on entry and then once per second while inside, as a trigger or a solid
/// barrier.
/// </summary>
public class DamageAndBarrierZone : MonoBehaviour
{
    public PlayerHp playerHpScript; // Скрипт здоровья игрока
    public int damagePerSecond = 30; // Сколько урона в секунду
    public Collider barrierCollider; // Коллайдер преграды
    public bool canPassThrough = false; // Можно ли проходить через зону

    private bool isInside = false;

    void Start()
    {
        if (playerHpScript == null)
        {
            Debug.LogError("PlayerHp script не назначен в инспекторе!");
        }

        if (barrierCollider == null)
        {
            Debug.LogError("Barrier Collider не назначен в инспекторе!");
        }

        // Если через зону можно проходить, делаем коллайдер триггером
        GetComponent<Collider>().isTrigger = canPassThrough;
    }

    void DealDamage()
    {
        if (isInside)
        {
            // Assumes playerHpScript is assigned; Start only logs when it is missing.
            playerHpScript.TakeDamage(damagePerSecond); // Наносим урон игроку
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (canPassThrough && other.CompareTag("Player"))
        {
            if (barrierCollider != null)
            {
                barrierCollider.enabled = true; // Включаем коллайдер (блокирующую стену)
            }

            isInside = true;
            // Immediate hit on entry, then repeats start one second later.
            playerHpScript.TakeDamage(damagePerSecond);
            // Cancelling first prevents a second repeat loop when the player re-enters before
            // leaving.
            CancelInvoke(nameof(DealDamage)); // Отменяем повтор, если он был
            InvokeRepeating(nameof(DealDamage), 1f, 1f); // Каждую секунду
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (canPassThrough && other.CompareTag("Player"))
        {
            isInside = false;
            CancelInvoke(nameof(DealDamage)); // Отменяем повторение урона
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!canPassThrough && collision.gameObject.CompareTag("Player"))
        {
            if (barrierCollider != null)
            {
                barrierCollider.enabled = true; // Включаем коллайдер (блокирующую стену)
            }

            isInside = true;
            // Same entry damage as the trigger path, used when the zone is solid.
            playerHpScript.TakeDamage(damagePerSecond);
            CancelInvoke(nameof(DealDamage)); // Отменяем повтор, если он был
            InvokeRepeating(nameof(DealDamage), 1f, 1f); // Каждую секунду
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (!canPassThrough && collision.gameObject.CompareTag("Player"))
        {
            isInside = false;
            CancelInvoke(nameof(DealDamage)); // Отменяем повторение урона
        }
    }
}
