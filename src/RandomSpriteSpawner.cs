using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Periodically picks a random UI sprite, slides it from its start position to a target, holds it,
/// slides it back, then hides it.
/// </summary>
public class RandomSpriteSpawner : MonoBehaviour
{
    [SerializeField] private float minSpawnInterval = 5f; // Ěčíčěŕëüíîĺ âđĺě˙ ěĺćäó ďîě˙âëĺíč˙ěč
    [SerializeField] private float maxSpawnInterval = 15f; // Ěŕęńčěŕëüíîĺ âđĺě˙ ěĺćäó ďîě˙âëĺíč˙ěč
    [SerializeField] private GameObject[] spawnObjects; // Ěŕńńčâ đŕçëč÷íűő ńďđŕéňîâ
    /// <summary>
    /// Position arrays are matched to spawnObjects by index, so all three must have the same
    /// length.
    /// </summary>
    [SerializeField] private Vector3[] initialPositions; // Íŕ÷ŕëüíűĺ ďîçčöčč óĺçäŕ
    [SerializeField] private Vector3[] targetPositions; // Ôčíŕëüíűĺ ďîçčöčč óĺçäŕ
    [SerializeField] private float displayTime = 3f; // Âđĺě˙ íŕőîćäĺíč˙ íŕ ýęđŕíĺ
    [SerializeField] private float moveDuration = 2f; // Âđĺě˙ ďîëĺňŕ ââĺđőó/âíčç
    [SerializeField] private float returnDuration = 2f; // Âđĺě˙ âîçâđŕůĺíč˙

    private RectTransform rectTransform;

    /// <summary>
    /// Runs on every enable, so disabling and re-enabling starts another loop while any earlier one
    /// may still be running.
    /// </summary>
    void OnEnable()
    {
        rectTransform = GetComponent<RectTransform>();
        // Needs at least one object and equal-length position arrays; otherwise it logs an error
        // and nothing spawns.
        if (spawnObjects.Length > 0 && initialPositions.Length == spawnObjects.Length && targetPositions.Length == spawnObjects.Length)
        {
            StartCoroutine(SpawnSpriteRoutine());
        }
        else
        {
            Debug.LogError("Недостаточно данных! Проверьте количество объектов и позиций.");
        }
    }

    private IEnumerator SpawnSpriteRoutine()
    {
        while (true)
        {
            // The float overload of Random.Range, so the wait is any value from 5 to 15 seconds
            // with the defaults.
            float waitTime = Random.Range(minSpawnInterval, maxSpawnInterval);
            yield return new WaitForSeconds(waitTime);

            // Âűáčđŕĺě ńëó÷ŕéíűé ńďđŕéň čç ěŕńńčâŕ
            int randomIndex = Random.Range(0, spawnObjects.Length);
            GameObject chosenObject = spawnObjects[randomIndex];
            RectTransform chosenRectTransform = chosenObject.GetComponent<RectTransform>();

            // Óçíŕĺě ďîçčöčč äë˙ ňĺęóůĺăî îáúĺęňŕ
            Vector3 initialPosition = initialPositions[randomIndex];
            Vector3 targetPosition = targetPositions[randomIndex];

            // Ŕęňčâčđóĺě îáúĺęň č ĺăî ńďđŕéň
            chosenObject.SetActive(false);
            chosenObject.SetActive(true);
            chosenRectTransform.anchoredPosition = initialPosition; // Óńňŕíŕâëčâŕĺě íŕ÷ŕëüíóţ ďîçčöčţ

            // Ćäĺě îäčí ęŕäđ, ÷ňîáű đŕçěĺňęŕ óńďĺëŕ ďđčěĺíčňüń˙
            yield return new WaitForSeconds(0.1f);

            // Ďëŕâíî ďĺđĺěĺůŕĺě ńďđŕéň ââĺđőó
            yield return StartCoroutine(MoveObject(chosenRectTransform, initialPosition, targetPosition, moveDuration));

            // Äĺđćčě íŕ˙âíűě
            yield return new WaitForSeconds(displayTime);

            // Ďëŕâíî îďóńęŕĺě îáúĺęň ęîđîáęó
            yield return StartCoroutine(MoveObject(chosenRectTransform, targetPosition, initialPosition, returnDuration));

            // Ńęđűâŕĺě îáúĺęň ďîńëĺ çŕâĺđřĺíč˙ ŕíčěŕöčč
            chosenObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves linearly over duration seconds of scaled time, then snaps to the end so the last
    /// frame's overshoot cannot leave it short.
    /// </summary>
    private IEnumerator MoveObject(RectTransform rectTransform, Vector3 from, Vector3 to, float duration)
    {
        float elapsedTime = 0;
        // A zero or negative duration skips the loop and snaps straight to the end.
        while (elapsedTime < duration)
        {
            rectTransform.anchoredPosition = Vector3.Lerp(from, to, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        rectTransform.anchoredPosition = to; // Óáĺćäŕĺěń˙, ÷ňî îáúĺęň čäĺň äî ęîíĺ÷íîé ňî÷ęč
    }
}
