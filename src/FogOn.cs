using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogOn: MonoBehaviour
{
    public ParticleSystem fogLeft;
    public ParticleSystem fogRight;
    public ParticleSystem fogMain;

    /// <summary>
    /// Each entry starts another coroutine, so entering the trigger again replays the sequence.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) // Проверяем, что в триггер вошел Player
        {
            StartCoroutine(ActivateFogs());
        }
    }

    private IEnumerator ActivateFogs()
    {
        fogLeft.Play(); // Включаем левый туман
        fogRight.Play(); // Включаем правый туман

        yield return new WaitForSeconds(7f); // Ждем 7 секунд

        fogLeft.Stop(); // Выключаем левый туман
        fogRight.Stop(); // Выключаем правый туман
        // Полностью скрываем объекты:
        fogLeft.gameObject.SetActive(false);
        // Inactive objects cannot play, so a second run of the coroutine won't show these fogs
        // again.
        fogRight.gameObject.SetActive(false);
        fogMain.Play(); // Включаем основной туман
    }
}
