using UnityEngine;
using System.Collections;

/// <summary>
/// Gives a timed darken, small hit and heal when enough kills have piled up since the last trigger
/// and health is under 30%.
/// </summary>
public class SecondWind : MonoBehaviour
{
    public CanvasGroup screenEffectPrefab;  // Префаб эффекта (CanvasGroup)
    public KillCounter killCounter;       // Ссылка на счётчик убийств
    private PlayerHp playerHp;            // Ссылка на здоровье игрока

    public int killThreshold = 10;          // Порог убийств для срабатывания
    public float darkenDuration = 0.25f;  // Длительность потемнения и осветления
    public float healAmount = 25f;         // Количество хилки за эффект

    private bool isSecondWindActive = false;  // Флаг активного эффекта
    private bool isPlayerDamaged = false;     // Флаг получения урона
    private int lastSecondWindKills = 0;       // Последнее количество убийств, при котором сработал эффект

    void Start()
    {
        playerHp = FindObjectOfType<PlayerHp>();
    }

    void Update()
    {
        // A kill after the hit lifts the damage block; the count restarted at the hit.
        if (isPlayerDamaged && killCounter.GetKillCount() > lastSecondWindKills)
        {
            isPlayerDamaged = false;
        }

        // Проверяем, достигли ли мы требуемого количества убийств
        if (killCounter.GetKillCount() - lastSecondWindKills >= killThreshold && !isSecondWindActive && !isPlayerDamaged)
        {
            StartCoroutine(ActivateSecondWind());
        }
    }

    IEnumerator ActivateSecondWind()
    {
        // Проверяем, что здоровье игрока меньше 30%
        if (playerHp.GetCurrentHp() < playerHp.maxHp * 0.3f)
        {
            // Set before the first yield so Update cannot start a second copy while this one
            // waits.
            isSecondWindActive = true;

            // Плавное появление и исчезновение эффекта с помощью CanvasGroup
            if (screenEffectPrefab != null)
            {
                screenEffectPrefab.alpha = 0f;  // Устанавливаем начальную полную прозрачность
                StartCoroutine(FadeScreenEffect(screenEffectPrefab));
            }
            else
            {
                Debug.LogWarning("CanvasGroup не найден на объекте эффекта");
            }

            // Ждём появления эффекта
            yield return new WaitForSeconds(darkenDuration);

            // Наносим урон
            playerHp.TakeDamage(5);  // Урон в 5 HP

            // Ждём 1s до хилки
            yield return new WaitForSeconds(1f);

            // Запускаем плавную хилку
            StartCoroutine(SmoothHealOverTime(healAmount, 1f)); // Лечение в течение 1 секунды

            // Ждём завершения хилки перед сбросом состояния
            yield return new WaitForSeconds(2f);  // Пауза 2 секунды перед сбросом состояния

            // Сбрасываем флаг активного эффекта после того, как хилка завершена
            lastSecondWindKills = killCounter.GetKillCount();  // Сохраняем текущее количество убийств
            isPlayerDamaged = false;

            // Эффект возможен только после 2-секундной паузы
            isSecondWindActive = false;
        }
        else
        {
            Debug.Log("Second Wind не активирован: здоровье выше 30%");
        }
    }

    IEnumerator FadeScreenEffect(CanvasGroup canvasGroup)
    {
        float alpha = 0f;
        // Fade in, a 0.25 s hold and fade out take about 0.75 s in total, independent of
        // darkenDuration.
        float fadeDuration = 0.25f;

        // Потемнение
        while (alpha < 1f)
        {
            alpha += Time.deltaTime / fadeDuration;
            canvasGroup.alpha = alpha;
            Debug.Log("Fade In: " + alpha);  // Лог для проверки изменения альфа-канала
            yield return null;
        }

        // Ждём
        yield return new WaitForSeconds(0.25f);

        // Осветление
        while (alpha > 0f)
        {
            alpha -= Time.deltaTime / fadeDuration;
            canvasGroup.alpha = alpha;
            Debug.Log("Fade Out: " + alpha);  // Лог для проверки изменения альфа-канала
            yield return null;
        }
    }

    IEnumerator SmoothHealOverTime(float totalHeal, float duration)
    {
        float timePassed = 0f;
        // Example: 25 HP over 1 s is 25 HP per second; at 60 fps that is about 0.42 HP a frame, so
        // whole points land about every third frame.
        float healPerSecond = totalHeal / duration; // Сколько здоровья восстанавливать в секунду
        float healed = 0f;

        while (timePassed < duration && playerHp.GetCurrentHp() < playerHp.maxHp)
        {
            float healThisFrame = healPerSecond * Time.deltaTime;
            healed += healThisFrame;

            int intHeal = Mathf.FloorToInt(healed); // Отбрасываем дробную часть

            if (intHeal > 0)
            {
                playerHp.Heal(intHeal);
                // Only the whole part is applied; the fraction carries over so rounding down does
                // not lose healing.
                healed -= intHeal;
            }

            timePassed += Time.deltaTime;
            yield return null;
        }
    }

    // Если игрок получает урон, сбрасываем состояние эффекта
    public void OnPlayerDamaged()
    {
        // Blocks the trigger in Update until the next kill and restarts the kill count from the
        // current value.
        isPlayerDamaged = true;
        lastSecondWindKills = killCounter.GetKillCount(); // Сбрасываем, чтобы эффект второго ветра не сработал сразу
    }
}
