/*
 * Shows a one-time conversation on a TextMeshPro label when the Player-tagged collider enters,
 * while an image bobs up and down from Start onward. The first entry plays the lines five seconds
 * each; the next entry ends the interaction with a closing message chosen by whether the dialogue
 * reached its end, and later entries are ignored. Each accepted entry restarts the bob through
 * StopAllCoroutines, which also halts any dialogue or text-clearing coroutine still running.
 */
using UnityEngine;
using System.Collections;
using TMPro;  // Подключаем TextMeshPro

public class DialogueTrigger : MonoBehaviour
{
    public RectTransform floatingImage;  // Изображение
    public TMP_Text dialogueText;        // Текст (TextMeshPro)
    public float moveSpeed = 0.1f;       // Задержка смещения
    public float moveAmount = 10f;       // Смещение вверх-вниз (в пикселях)

    /// <summary>
    /// Shown in array order, five seconds each, so the twelve lines last sixty seconds before the
    /// label is cleared.
    /// </summary>
    private string[] dialogueLines = new string[]
    {
    "HARRIS: WHERE AM I? THIS PLACE... THIS DOESN’T LOOK REAL. IS THIS A DREAM? WHY CAN’T I REMEMBER?",
    "ZENVODOR: YOU’VE WOKEN UP IN A PLACE THAT DOESN’T BELONG TO YOU. NO ONE REMEMBERS HOW THEY END UP HERE, BUT EVERYONE SEEMS TO ACCEPT IT.",
    "HARRIS: WHY IS TIME SO... OFF HERE? THE WORLD ISN’T MOVING RIGHT. IT’S LIKE I’M STUCK IN A LOOP.",
    "ZENVODOR: TIME MOVES SLOWER HERE. YOU MIGHT THINK YOU’RE STUCK, BUT YOU’RE ONLY JUST BEGINNING TO UNDERSTAND THE CONSEQUENCES OF BEING HERE.",
    "HARRIS: I NEED TO FIND A WAY OUT. I CAN’T STAY IN THIS... MADNESS. IT’S LIKE THE WORLD IS FROZEN IN TIME.",
    "ZENVODOR: YOU CAN’T ESCAPE THIS PLACE, HARRIS. THE CITY OF TIME IS BUILT TO KEEP YOU HERE. AND YOU’RE JUST A SMALL PART OF A MUCH BIGGER GAME. THERE’S NO WAY OUT.",
    "HARRIS: I’VE HAD ENOUGH OF THIS. I REFUSE TO BELIEVE THAT I’M TRAPPED. THERE’S ALWAYS A WAY OUT. I’LL FIND IT, NO MATTER WHAT.",
    "ZENVODOR: YOU THINK YOU CAN REWRITE YOUR DESTINY? YOU’RE JUST A WANDERING SOUL IN A SYSTEM THAT WON’T LET YOU GO.",
    "HARRIS: YOU’RE WRONG. I’LL KEEP FIGHTING UNTIL I UNDERSTAND WHAT’S HAPPENING HERE.",
    "ZENVODOR: YOU STILL DON’T UNDERSTAND, DO YOU? IT DOESN’T MATTER HOW MANY TIMES YOU TRY TO ESCAPE. THIS WORLD DOESN’T CARE ABOUT YOU OR YOUR STRUGGLES.",
    "ZENVODOR: YOU’LL NEVER BE ABLE TO CHANGE TIME. YOU’RE JUST A FRACTURE IN A MUCH BIGGER MACHINE.",
    "HARRIS: YOU’VE BUILT YOUR WORLD ON LIES, AND IT’S GOING TO FALL APART."
    };

    private bool hasTalked = false;
    private bool finalExit = false;
    private bool leftEarly = false;
    private bool dialogueFinished = false;
    private float startY;

    void Start()
    {
        startY = floatingImage.anchoredPosition.y;
        StartCoroutine(PixelJump());  // Изображение 
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (finalExit) return;

            // Because everything is stopped before the bob restarts, re-entering during the
            // dialogue cuts it off; dialogueFinished is then still false, so the early-leave
            // message is picked.
            StopAllCoroutines();
            StartCoroutine(PixelJump());

            if (!hasTalked)
            {
                hasTalked = true;
                StartCoroutine(StartDialogue());
            }
            else
            {
                string message = dialogueFinished ? finalExitText : leftEarlyText;
                DisableTrigger(message);
            }
        }
    }

    private IEnumerator StartDialogue()
    {
        leftEarly = false;
        dialogueFinished = false;

        for (int i = 0; i < dialogueLines.Length; i++)
        {
            dialogueText.text = dialogueLines[i];
            yield return new WaitForSeconds(5f);
        }

        dialogueText.text = "";
        dialogueFinished = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && hasTalked && !dialogueFinished)
        {
            leftEarly = true;
        }
    }

    private void DisableTrigger(string message)
    {
        dialogueText.text = message;
        StartCoroutine(ClearTextAfterDelay(4f));
        // From now on OnTriggerEnter returns before StopAllCoroutines, so the four-second clear
        // started just above is never interrupted by further entries.
        finalExit = true;
    }

    private IEnumerator ClearTextAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        dialogueText.text = "";
    }

    private IEnumerator PixelJump()
    {
        // Bobs around the y taken in Start, so a restart mid-bob does not shift the image.
        while (true)
        {
            // With moveAmount 10 the image jumps between startY + 10 and startY - 10, holding each
            // for moveSpeed seconds, so one full cycle takes 0.2 s at the defaults.
            floatingImage.anchoredPosition = new Vector2(floatingImage.anchoredPosition.x, startY + moveAmount);
            yield return new WaitForSeconds(moveSpeed);

            floatingImage.anchoredPosition = new Vector2(floatingImage.anchoredPosition.x, startY - moveAmount);
            yield return new WaitForSeconds(moveSpeed);
        }
    }

    /// <summary>
    /// Field initializers run when the component is created, so these texts are set before any
    /// trigger event even though they are declared last.
    /// </summary>
    private string leftEarlyText = "I HOPE CHRONOS OF REVELATION DOESN’T REWIND TIME JUST TO BRING THIS RUDE GUY BACK HERE AGAIN...";
    private string finalExitText = "FAREWELL... THE CLOCK IS TICKING.";
}
