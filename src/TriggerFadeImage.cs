using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades an image from fully opaque to transparent when the player enters the trigger, then hides
/// it.
/// </summary>
public class TriggerFadeImage : MonoBehaviour
{
    public Image image; // Ссылка на UI изображение
    public float fadeDuration = 1f; // Время исчезновения изображения

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) // Проверяем, что объект — игрок
        {
            // Each entry starts a new fade; overlapping fades all write the same alpha.
            StartCoroutine(FadeOutImage());
        }
    }

    private IEnumerator FadeOutImage()
    {
        image.gameObject.SetActive(true); // Убедимся, что изображение активно

        Color imageColor = image.color;
        imageColor.a = 1f; // Полная видимость в начале
        image.color = imageColor;

        float elapsedTime = 0f;

        while (elapsedTime < fadeDuration)
        {
            // With fadeDuration 1, alpha is 0.5 about half a second in.
            imageColor.a = Mathf.Lerp(1f, 0f, elapsedTime / fadeDuration);
            image.color = imageColor;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        imageColor.a = 0f; // Полностью прозрачное состояние
        image.color = imageColor;

        image.gameObject.SetActive(false); // Деактивация фона
    }
}
