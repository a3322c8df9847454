using TMPro; // Use TMP_Text for the "Press G" text
using UnityEngine; // Make sure UnityEngine is imported
using UnityEngine.UI; // For UI elements like Image and Text

/// <summary>
/// Picks up a bone or dog by touch or by pressing G nearby, shows the matching in-hand model, and
/// hands the bone over at putDownSpot. Holding the dog and pressing R plays a destroy animation
/// with delayed sound, fades to opaque and quits.
/// </summary>
public class HandInteraction : MonoBehaviour
{
    public GameObject hand;
    public GameObject handBone;
    public GameObject handDog;
    public TMP_Text textfordog;
    public GameObject putDownSpot;
    public Animator handAnimator;
    public float fadeDuration = 3f; // Длительность затухания
    public CanvasGroup fadeCanvasGroup; // Группа UI для затухания
    public GameObject sceneBone; // Reference to the bone in the scene
    public GameObject sceneDog; // Reference to the dog in the scene
    public GameObject bonePrefab; // Добавляем ссылку на кость

    private GameObject currentObjectInHand;
    private bool isObjectInHand = false;
    public AudioSource handDestroyerAudio;
    private void Update()
    {
        // Нажатие кнопки взаимодействия
        if (Input.GetKeyDown(KeyCode.G))
        {
            // While holding something, G only acts on a bone; holding the dog, G does nothing and
            // R is the only action.
            if (isObjectInHand)
            {
                if (currentObjectInHand.CompareTag("Bone"))
                {
                    GiveBone();
                }
                else if (currentObjectInHand.CompareTag("Dog"))
                {
                }
            }
            else
            {
                // The grab trigger fires even when nothing is in reach, so the animation plays on
                // an empty grab.
                handAnimator.SetTrigger("HandGrab");
                CheckForPickUp();
            }
        }
        // Null check comes first so CompareTag is never called with an empty hand.
        if (Input.GetKeyDown(KeyCode.R) && currentObjectInHand != null && currentObjectInHand.CompareTag("Dog"))
        {
            PlayHandDestroyer();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The !isObjectInHand check stops a second touched object from replacing the one already
        // held.
        if (other.CompareTag("Bone") && !isObjectInHand)
        {
            sceneBone = other.gameObject; // Saving the scene object

            // Activate and position the HandBone object
            PickUpBone(sceneBone);
        }
        else if (other.CompareTag("Dog") && !isObjectInHand)
        {
            sceneDog = other.gameObject; // Saving the scene object

            // Activate and position the HandDog object
            PickUpDog(sceneDog);
        }
    }

    private void PickUpBone(GameObject bone)
    {
        // The scene object is kept as currentObjectInHand even though it is deactivated; its tag
        // decides what G and R do later.
        currentObjectInHand = bone;
        isObjectInHand = true;

        handBone.SetActive(true);
        handDog.SetActive(false);
        textfordog.gameObject.SetActive(false);
        // The scene object is hidden rather than destroyed, so the in-hand model stands in for it.
        bone.SetActive(false);

        handAnimator.SetTrigger("HandGrab");
        handAnimator.SetBool("HandHold", true);
    }

    private void PickUpDog(GameObject dog)
    {
        currentObjectInHand = dog;
        isObjectInHand = true;

        handDog.SetActive(true);
        handBone.SetActive(false);
        // The dog prompt text is shown only while the dog is held.
        textfordog.gameObject.SetActive(true);
        dog.SetActive(false); // Hide the dog from the scene

        handAnimator.SetTrigger("HandGrab");
        handAnimator.SetBool("HandHold", true);
    }

    private void CheckForPickUp()
    {
        // Raycast or sphere detection to find objects to pick up
        Collider[] colliders = Physics.OverlapSphere(transform.position, 2f); // Adjust the radius as needed

        // The first Bone or Dog in the overlap order is taken; with both in range, which one wins
        // depends on that order.
        foreach (Collider col in colliders)
        {
            if (col.CompareTag("Bone") && !isObjectInHand)
            {
                sceneBone = col.gameObject; // Save the scene object
                PickUpBone(sceneBone);
                break;
            }
            else if (col.CompareTag("Dog") && !isObjectInHand)
            {
                sceneDog = col.gameObject; // Save the scene object
                PickUpDog(sceneDog);
                break;
            }
        }
    }
    private void GiveBone()
{
    Debug.Log("GiveBone вызван!");

    // Clearing HandHold before the give trigger lets the animator leave the hold state.
    handAnimator.SetBool("HandHold", false);
    handAnimator.SetTrigger("HandGive");

    // Проверим, проигрывает ли аниматор нужную анимацию
    if (!handAnimator.GetCurrentAnimatorStateInfo(0).IsName("HandGive"))
    {
        Debug.Log("Анимация HandGive не проигрывается!");
        
    }
    else
    {
        Debug.Log("Анимация HandGive проигрывается!");
    }

    // The give animation plays anywhere, but the bone is only put down within 2 units of
    // putDownSpot; farther away it stays in hand.
    if (Vector3.Distance(transform.position, putDownSpot.transform.position) < 2f)
    {
        PutDownBone();
    }
}


    private void PutDownBone()
    { 
        // Clears the held state only for a bone. It activates bonePrefab, the scene reference,
        // instead of spawning a new instance.
        if (currentObjectInHand.CompareTag("Bone"))
        {
            handBone.SetActive(false);
            currentObjectInHand = null;
            isObjectInHand = false;
            bonePrefab.SetActive(true);
        }
    }
    /// <summary>
    /// Both coroutines start together, so the sound comes 1 second into the fade. With the default
    /// 3 second fade, the game quits about 2 seconds after the sound.
    /// </summary>
    private void PlayHandDestroyer()
    {
        // Запускаем анимацию
        handAnimator.SetBool("HandHold", false);
        handAnimator.SetTrigger("HandDestroyer");

        // Воспроизводим звук через 1 секунду
        StartCoroutine(PlaySoundWithDelay());

        // Запускаем затухание и выход из приложения
        StartCoroutine(FadeOutAndExit());
    }
    private System.Collections.IEnumerator PlaySoundWithDelay()
    {
        // Ждем 1 секунду
        yield return new WaitForSeconds(1f);

        // Проигрываем звук
        if (handDestroyerAudio != null)
        {
            Debug.Log("Звук HandDestroyer воспроизводится!");
            handDestroyerAudio.Play();
        }
        else
        {
            Debug.LogWarning("AudioSource для HandDestroyer не назначен!");
        }
    }
    private System.Collections.IEnumerator FadeOutAndExit()
    {
        // Alpha rises linearly from 0 toward 1 over fadeDuration. For example, at 1.5 s of a 3 s
        // fade it is 0.5. A fadeDuration of 0 or less skips the loop.
        float elapsedTime = 0f;

        while (elapsedTime < fadeDuration)
        {
            // Увеличиваем прозрачность в течение длительности
            fadeCanvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // После завершения затухания выходим из приложения
        fadeCanvasGroup.alpha = 1f;
        // Application.Quit has no effect in the editor, so the screen just stays black there.
        Application.Quit();
    }

    /// <summary>
    /// Meant to be called when HandGive ends. It restores the hold pose only if a bone is still in
    /// hand, for example after giving away from putDownSpot.
    /// </summary>
    public void OnHandGiveComplete()
    {
        if (isObjectInHand && currentObjectInHand != null && currentObjectInHand.CompareTag("Bone"))
        {
            handAnimator.SetBool("HandHold", true);
        }
    }
}
