/*
 * Fades an Image on this object in, holds it, and fades it out each time ActivateEffect is called;
 * SandBullet calls it when it hits the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SandEffectScript : MonoBehaviour
{
    [SerializeField]
    private float fadeDuration = 0.5f;
    [SerializeField]
    private float displayDuration = 2f;
    
    private Coroutine effectCoroutine;
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
        SetAlpha(0f);
    }

    public void ActivateEffect()
    {
        // A new call restarts the sequence, so repeated hits begin again from alpha 0 instead of
        // stacking.
        if (effectCoroutine != null)
        {
            StopCoroutine(effectCoroutine);
        }
        effectCoroutine = StartCoroutine(FadeEffect());
    }

    private IEnumerator FadeEffect()
    {
        gameObject.SetActive(true);
        yield return StartCoroutine(Fade(0f, 1f, fadeDuration));
        // The hold uses unscaled time, while Fade steps with scaled Time.deltaTime.
        yield return new WaitForSecondsRealtime(displayDuration);
        yield return StartCoroutine(Fade(1f, 0f, fadeDuration));
        effectCoroutine = null;
    }

    private IEnumerator Fade(float startAlpha, float endAlpha, float duration)
    {
        float time = 0f;
        while (time < duration)
        {
            float alpha = Mathf.Lerp(startAlpha, endAlpha, time / duration);
            SetAlpha(alpha);
            time += Time.deltaTime;
            yield return null;
        }
        // The loop stops just short of endAlpha, so this final call sets it exactly.
        SetAlpha(endAlpha);
    }

    private void SetAlpha(float alpha)
    {
        if (image != null)
        {
            Color color = image.color;
            image.color = new Color(color.r, color.g, color.b, alpha);
        }
    }
}
