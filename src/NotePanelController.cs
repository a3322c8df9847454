/*
 * Shows a note panel with a photo and text when an object tagged Player enters this trigger,
 * unlocking the cursor, and hides it again from the close button. Start records each element's
 * resting position, moves it 200 units down and makes it transparent. Opening fades both elements
 * in by coroutine while Update slides them back up, driven by the two sliding flags. Closing fades
 * them out, restores the lowered start positions and relocks the cursor, so the panel can open
 * again with the same animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NotePanelController : MonoBehaviour
{
    [Header("Панель с запиской")]
    public GameObject notePanel; // Панель с запиской
    public Button closeButton; // Кнопка закрытия
    public TMP_Text noteText; // Текст на панели
    public Image photo; // Фото для панели

    [Header("Анимационные параметры")]
    public float fadeDuration = 1f; // Длительность появления текста и фотографии
    public float slideSpeed = 100f; // Скорость скольжения текста и фотографии

    // Позиции и состояния анимации
    private Vector2 photoStartPos;
    private Vector2 photoTargetPos;
    private Vector2 textStartPos;
    private Vector2 textTargetPos;
    private bool isPhotoSliding = false;
    private bool isTextSliding = false;

    void Start()
    {
        // Start puts the game in play mode with the panel hidden and the cursor locked;
        // ActivateNotePanel undoes this and FadeOutPanel restores it.
        notePanel.SetActive(false); // Панель изначально скрыта
        Cursor.visible = false; // Курсор невиден
        Cursor.lockState = CursorLockMode.Locked; // Курсор фиксирован в центре экрана

        // Привязка события к кнопке закрытия
        closeButton.onClick.AddListener(CloseNotePanel);

        // Установка начальных позиций для скользящих элементов
        photoStartPos = photo.rectTransform.anchoredPosition - new Vector2(0, 200);
        photoTargetPos = photo.rectTransform.anchoredPosition;
        photo.rectTransform.anchoredPosition = photoStartPos;
        photo.color = new Color(photo.color.r, photo.color.g, photo.color.b, 0);

        textStartPos = noteText.rectTransform.anchoredPosition - new Vector2(0, 200);
        textTargetPos = noteText.rectTransform.anchoredPosition;
        noteText.rectTransform.anchoredPosition = textStartPos;
        noteText.color = new Color(noteText.color.r, noteText.color.g, noteText.color.b, 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ActivateNotePanel();
        }
    }

    private void ActivateNotePanel()
    {
        notePanel.SetActive(true); // Показываем панель
        Cursor.visible = true; // Показываем курсор
        Cursor.lockState = CursorLockMode.None; // Разблокируем курсор

        // Запуск анимации появления элементов
        StartCoroutine(FadeInPhoto());
        StartCoroutine(FadeInText());

        // Update watches these flags and moves both elements up at slideSpeed; with the defaults,
        // 200 units at 100 per second take 2 seconds, longer than the 1 second fade.
        isPhotoSliding = true;
        isTextSliding = true;
    }

    /// <summary>
    /// Registered on closeButton in Start; it starts the fade-out rather than hiding the panel at
    /// once.
    /// </summary>
    public void CloseNotePanel()
    {
        Debug.Log("CloseNotePanel invoked");
        StartCoroutine(FadeOutPanel());
    }

    private System.Collections.IEnumerator FadeOutPanel()
    {
        float elapsedTime = 0f;
        Color initialPhotoColor = photo.color;
        Color initialTextColor = noteText.color;

        // Alpha runs from 1 down to 0 whatever the current alpha is; with fadeDuration 1 and 0.25
        // s frames the values are 0.75, 0.5, 0.25, then 0.
        while (elapsedTime < fadeDuration)
        {
            Debug.Log($"Elapsed Time: {elapsedTime}, Fade Alpha: {Mathf.Clamp01(1f - elapsedTime / fadeDuration)}");

            elapsedTime += Time.deltaTime;
            float fadeAlpha = Mathf.Clamp01(1f - elapsedTime / fadeDuration);

            // Применяем прозрачность к фото и тексту
            photo.color = new Color(initialPhotoColor.r, initialPhotoColor.g, initialPhotoColor.b, fadeAlpha);
            noteText.color = new Color(initialTextColor.r, initialTextColor.g, initialTextColor.b, fadeAlpha);

            yield return null;
        }

        // Forcing alpha to 0 and moving back to the start positions leaves the elements as Start
        // set them, ready for the next opening.
        photo.color = new Color(initialPhotoColor.r, initialPhotoColor.g, initialPhotoColor.b, 0);
        noteText.color = new Color(initialTextColor.r, initialTextColor.g, initialTextColor.b, 0);

        photo.rectTransform.anchoredPosition = photoStartPos;
        noteText.rectTransform.anchoredPosition = textStartPos;
        // Clearing the flags stops Update from sliding the elements while the panel is hidden.
        isPhotoSliding = false;
        isTextSliding = false;

        notePanel.SetActive(false); // Скрываем панель
        Cursor.visible = false; // Скрываем курсор
        Cursor.lockState = CursorLockMode.Locked; // Фиксируем курсор в центре экрана
    }

    private System.Collections.IEnumerator FadeInPhoto()
    {
        float elapsedTime = 0f;
        // Only the RGB of this captured color is used, so the alpha always climbs from 0 toward 1
        // over fadeDuration.
        Color color = photo.color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);
            photo.color = new Color(color.r, color.g, color.b, alpha);

            yield return null;
        }
    }

    private System.Collections.IEnumerator FadeInText()
    {
        float elapsedTime = 0f;
        Color color = noteText.color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);
            noteText.color = new Color(color.r, color.g, color.b, alpha);

            yield return null;
        }
    }

    void Update()
    {
        if (isPhotoSliding)
        {
            // MoveTowards never overshoots, so the element lands exactly on the target and the
            // equality check ends the slide.
            photo.rectTransform.anchoredPosition = Vector2.MoveTowards(photo.rectTransform.anchoredPosition, photoTargetPos, slideSpeed * Time.deltaTime);
            if (photo.rectTransform.anchoredPosition == photoTargetPos)
            {
                isPhotoSliding = false;
            }
        }

        if (isTextSliding)
        {
            noteText.rectTransform.anchoredPosition = Vector2.MoveTowards(noteText.rectTransform.anchoredPosition, textTargetPos, slideSpeed * Time.deltaTime);
            if (noteText.rectTransform.anchoredPosition == textTargetPos)
            {
                isTextSliding = false;
            }
        }
    }
}
