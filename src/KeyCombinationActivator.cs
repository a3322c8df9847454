/*
 * Shows a set of buttons for a limited time when the keys W S A W D S are typed in a row. Each
 * frame, Update adds at most one of W, S, A or D to a short buffer, checking W first, and compares
 * the end of the buffer with the target. A match shows the buttons and starts a coroutine that
 * hides them after activationDuration and clears the buffer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.EventSystems.StandaloneInputModule;

public class KeyCombinationActivator : MonoBehaviour
{
    public Button[] buttons;
    public float activationDuration = 5f;  // Время активности кнопок после ввода комбинации
    private string currentSequence = "";   
    private string targetSequence = "WSAWDS";

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            currentSequence += "W";
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            currentSequence += "S";
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            currentSequence += "A";
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            currentSequence += "D";
        }

        // Checked before trimming, so the buffer can hold one key more than the target here. For
        // example, A W S A W D followed by S gives AWSAWDS, which ends with the target and fires.
        if (currentSequence.EndsWith(targetSequence))
        {
            ActivateButtons();
            currentSequence = "";
        }

        // Only the last keys typed are kept, so stray keys before the code do not spoil it.
        if (currentSequence.Length > targetSequence.Length)
        {
            currentSequence = currentSequence.Substring(1);
        }
    }

    void ActivateButtons()
    {
        foreach (Button button in buttons)
        {
            button.gameObject.SetActive(true);  // Активируем кнопки
        }

        // Each match starts its own timer; an earlier timer still hides the buttons when it runs
        // out.
        StartCoroutine(DeactivateButtonsAfterTime(activationDuration));
    }

    IEnumerator DeactivateButtonsAfterTime(float time)
    {
        yield return new WaitForSeconds(time);

        foreach (Button button in buttons)
        {
            button.gameObject.SetActive(false);
        }

        currentSequence = "";
    }
}
