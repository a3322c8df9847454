/*
 * Shows a canvas group fully opaque at start, waits half a second, then fades its alpha to zero
 * over one second in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOutImage: MonoBehaviour
{
    public CanvasGroup canvasGroup;

    void Start()
    {
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 1; // Полностью видимое изображение при старте
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(0.5f); // Немного ждем перед исчезновением
        
        float duration = 1.0f; // Время затухания (1 секунда)
        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            // Mathf.Lerp clamps t, so an overshoot of time past duration on the last frame still
            // gives 0.
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, time / duration);
            yield return null;
        }

        canvasGroup.alpha = 0f; // Полностью скрываем изображение
    }
}
