using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the first instance as the shared one; any later copy destroys its whole GameObject in
/// Awake, so other components on that object go with it.
/// </summary>
public class PlayerUIManager : MonoBehaviour
{
    public static PlayerUIManager Instance;
    public Image hpBarFill; // Используем Image для заполнения HP
    public Image staminaBarFill; // Используем Image для заполнения стамины

    private Coroutine staminaLerpCoroutine;

    private void Awake()
    {
        Debug.Log("PlayerUIManager находится на объекте: " + gameObject.name);

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject); // Уничтожаем этот объект, если он уже существует
        }
    }

    // Метод для обновления HP
    public void UpdateHpBar(int currentHp, int maxHp)
    {
        if (hpBarFill != null)
        {
            // Unlike stamina this is set at once; a maxHp of zero yields infinity or NaN rather
            // than an exception, since the division is floating point.
            hpBarFill.fillAmount = (float)currentHp / maxHp;  // Используем fillAmount для заполнения
        }
    }

    // Метод для обновления стамины
    public void UpdateStaminaBar(int currentStamina, int maxStamina)
    {
        if (staminaBarFill != null)
        {
            // Если есть активная корутина для стамины, останавливаем её
            if (staminaLerpCoroutine != null)
            {
                // Stopping the running lerp before starting another keeps two coroutines from
                // writing fillAmount in the same frame.
                StopCoroutine(staminaLerpCoroutine);
            }

            // Запускаем корутину для плавного изменения стамины
            staminaLerpCoroutine = StartCoroutine(LerpStaminaBar(currentStamina, maxStamina));
        }
    }

    // Плавное изменение стамины
    private System.Collections.IEnumerator LerpStaminaBar(int currentStamina, int maxStamina)
    {
        // Each call starts from the bar's current fill, so an interrupted lerp continues smoothly
        // from where it stopped.
        float duration = 0.3f; // Время анимации
        float elapsed = 0f;
        float startFill = staminaBarFill.fillAmount;
        float targetFill = (float)currentStamina / maxStamina;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            staminaBarFill.fillAmount = Mathf.Lerp(startFill, targetFill, elapsed / duration);
            yield return null; // Ждём до следующего кадра
        }

        // The last frame's elapsed can overshoot duration, so the exact target is written after
        // the loop.
        staminaBarFill.fillAmount = targetFill; // Убедимся, что значение точно установлено
    }
}
