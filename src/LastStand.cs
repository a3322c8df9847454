using System.Collections;
using UnityEngine;

/// <summary>
/// Once a cooldown is over, doubles the player's speed for a short time when health drops below the
/// threshold, with a screen flash.
/// </summary>
public class LastStand : MonoBehaviour
{
    public CanvasGroup screenEffectPrefab; // Ссылка на CanvasGroup для эффекта на экране
    public float healthThreshold = 0.1f; // Порог здоровья, при котором срабатывает ускорение
    public float speedMultiplier = 2f; // Множитель скорости ускорения
    public float effectDuration = 3f; // Длительность эффекта ускорения
    public float cooldownDuration = 30f; // Время отката способности

    private PlayerHp playerHp; // Ссылка на компонент здоровья игрока
    private PlayerMovement playerMovement; // Ссылка на компонент перемещения игрока

    private bool isActive = false; // Флаг активности способности
    private bool canActivate = true; // Флаг возможности активации способности

    private float baseMoveSpeed; // Переменная для хранения базовой скорости игрока
    private Coroutine activeCoroutine; // Ссылка на активную корутину

    void Start()
    {
        playerHp = FindObjectOfType<PlayerHp>();
        playerMovement = FindObjectOfType<PlayerMovement>();

        if (playerMovement != null)
        {
            baseMoveSpeed = playerMovement.moveSpeed; // Сохраняем базовую скорость
        }
    }

    void Update()
    {
        // With the defaults this fires below 10% of max HP; playerHp must exist or this throws
        // each frame.
        if (canActivate && !isActive && playerHp.GetCurrentHp() < playerHp.maxHp * healthThreshold)
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
            }
            activeCoroutine = StartCoroutine(ActivateLastStand());
        }
    }

    IEnumerator ActivateLastStand()
    {
        isActive = true;
        canActivate = false;
        Debug.Log("BOOST START");

        if (playerMovement == null)
        {
            playerMovement = FindObjectOfType<PlayerMovement>();
            if (playerMovement == null)
            {
                Debug.LogError("PlayerMovement not found!");
                isActive = false;
                yield break;
            }
            baseMoveSpeed = playerMovement.moveSpeed; // Сохраняем базовую скорость, если не установлено ранее
        }

        if (screenEffectPrefab != null)
        {
            screenEffectPrefab.alpha = 0f; // Устанавливаем начальное значение альфа-канала
            StartCoroutine(FadeInScreenEffect(screenEffectPrefab)); // Запускаем корутину появления эффекта
        }

        // Gives the 0.25 s fade-in time to finish before the fade-out starts.
        yield return new WaitForSecondsRealtime(0.5f); // Ждем окончания корутины FadeInScreenEffect

        if (screenEffectPrefab != null)
        {
            StartCoroutine(FadeOutScreenEffect(screenEffectPrefab)); // Запускаем корутину затухания
        }

        float duration = 0.5f;
        float elapsedTime = 0f;
        // Ramps start from the speed saved at Start, so other speed changes made in the meantime
        // are overwritten at the end.
        float startSpeed = baseMoveSpeed;
        float targetSpeed = baseMoveSpeed * speedMultiplier;

        // Плавное увеличение скорости
        while (elapsedTime < duration)
        {
            playerMovement.moveSpeed = Mathf.Lerp(startSpeed, targetSpeed, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        playerMovement.moveSpeed = targetSpeed;

        // Ожидание завершения эффекта
        yield return new WaitForSeconds(effectDuration - duration);

        // Плавное уменьшение скорости
        elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            playerMovement.moveSpeed = Mathf.Lerp(targetSpeed, startSpeed, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        playerMovement.moveSpeed = startSpeed;

        Debug.Log("BOOST END");
        isActive = false;

        // Ожидание окончания кулдауна
        yield return new WaitForSecondsRealtime(cooldownDuration);
        canActivate = true;
    }

    IEnumerator FadeInScreenEffect(CanvasGroup canvasGroup)
    {
        float alpha = 0f;
        float fadeDuration = 0.25f;

        while (alpha < 1f)
        {
            // Unscaled time keeps the flash running while the game is paused; alpha may overshoot
            // 1 on the last frame.
            alpha += Time.unscaledDeltaTime / fadeDuration;
            canvasGroup.alpha = alpha;
            yield return null;
        }
    }

    IEnumerator FadeOutScreenEffect(CanvasGroup canvasGroup)
    {
        float alpha = 1f;
        float fadeDuration = 0.25f;

        while (alpha > 0f)
        {
            alpha -= Time.unscaledDeltaTime / fadeDuration;
            canvasGroup.alpha = alpha;
            yield return null;
        }
    }
}
