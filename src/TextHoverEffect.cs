/*
 * Gives a text element a hover response. On mouse enter it switches to hoverColor, plays a sound
 * through one AudioSource shared by every instance, scales up by 5 percent and starts a jitter
 * loop. On mouse exit it restores the color, eases the scale back and resets the position. A
 * legacy Text, a TMP_Text, or both may be assigned, and only TMP text gets per-character jitter.
 * Awake must capture the original scale and position before ResetState uses them, and isHovered
 * both filters duplicate enter and exit events and ends the jitter loop.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class TextHoverEffect : MonoBehaviour
{
    // UI Text, используемый в сцене
    public UnityEngine.UI.Text uiText;
    // TMP (Text Mesh Pro) Text, используемый в сцене
    public TMP_Text tmpText;

    // Исходный масштаб текста
    private Vector3 originalScale;
    // Целевой масштаб для эффектов
    private Vector3 targetScale;

    // Исходная позиция текста для применения глитча
    private Vector3 originalPosition;

    // Флаг, указывающий, наведен ли курсор
    private bool isHovered = false;

    // Ссылка на корутину глитча
    private Coroutine glitchCoroutine;

    // Цвет текста в обычном состоянии
    public Color normalColor = Color.white;
    // Цвет текста при наведении
    public Color hoverColor = Color.green;

    // Коэффициент увеличения масштаба при наведении
    private float scaleFactor = 1.05f;
    // Длительность анимации масштабирования
    private float duration = 0.2f;

    // Звук при наведении, проигрываемый через общий для всех объектов аудиоисточник
    public AudioClip hoverSound;
    /// <summary>
    /// The volume is passed as PlayOneShot's volume scale and is limited to 0..1 in the inspector.
    /// </summary>
    [Range(0f, 1f)]
    public float volume = 1f;
    /// <summary>
    /// Static, so the first instance to wake sets it up and every later instance reuses it.
    /// </summary>
    private static AudioSource sharedAudioSource;

    void Awake()
    {
        // Сохраняем исходный масштаб и рассчитываем целевой
        originalScale = transform.localScale;
        targetScale = originalScale * scaleFactor;
        originalPosition = transform.localPosition;

        // Инициализируем разделяемый AudioSource, используя объект "UIAudioSource"
        if (sharedAudioSource == null)
        {
            // Reuses an object named UIAudioSource if the scene has one, adding an AudioSource if
            // it lacks one. Only an object created here is marked DontDestroyOnLoad.
            GameObject uiAudioObj = GameObject.Find("UIAudioSource");
            if (uiAudioObj == null)
            {
                uiAudioObj = new GameObject("UIAudioSource");
                sharedAudioSource = uiAudioObj.AddComponent<AudioSource>();
                DontDestroyOnLoad(uiAudioObj);
            }
            else
            {
                sharedAudioSource = uiAudioObj.GetComponent<AudioSource>();
                if (sharedAudioSource == null)
                {
                    sharedAudioSource = uiAudioObj.AddComponent<AudioSource>();
                }
            }
            // Регистрируем AudioSource в менеджере паузы
            PauseManager.Instance.SetUnpaused(sharedAudioSource, true);
        }
    }

    void Start()
    {
        ResetState();
    }

    /// <summary>
    /// OnEnable runs before Start on first activation and again on every re-enable. Disabling the
    /// object stops its coroutines mid-animation, so this puts scale, position and color back to
    /// rest.
    /// </summary>
    void OnEnable()
    {
        ResetState();
    }

    public void OnMouseEnter()
    {
        // Repeated enter events are ignored while the text is already hovered, so the sound does
        // not replay.
        if (isHovered) return;
        isHovered = true;

        ChangeColor(hoverColor);

        if (sharedAudioSource != null && hoverSound != null)
        {
            sharedAudioSource.PlayOneShot(hoverSound, volume);
        }

        // Cancels a shrink still running from an earlier exit. Scaling starts from the current
        // scale, so an interrupted animation continues without a jump.
        StopAllCoroutines();
        StartCoroutine(ScaleOverTime(transform.localScale, targetScale, duration));
        glitchCoroutine = StartCoroutine(GlitchEffect());
    }

    public void OnMouseExit()
    {
        if (!isHovered) return;
        isHovered = false;

        ChangeColor(normalColor);

        // Stopping every coroutine also ends the glitch loop. The position then snaps back at
        // once, while the scale eases back over duration.
        StopAllCoroutines();
        StartCoroutine(ScaleOverTime(transform.localScale, originalScale, duration));

        transform.localPosition = originalPosition;

        if (glitchCoroutine != null)
        {
            StopCoroutine(glitchCoroutine);
        }
    }

    private void ResetState()
    {
        isHovered = false;
        transform.localScale = originalScale;
        transform.localPosition = originalPosition;
        ChangeColor(normalColor);
    }

    private void ChangeColor(Color color)
    {
        if (uiText != null)
        {
            uiText.color = color;
        }

        if (tmpText != null)
        {
            tmpText.color = color;
        }
    }

    IEnumerator ScaleOverTime(Vector3 from, Vector3 to, float time)
    {
        float elapsed = 0;
        while (elapsed < time)
        {
            // Interpolation is linear: 0.2 seconds at 60 frames per second is about 12 frames. The
            // final assignment after the loop lands exactly on the target.
            transform.localScale = Vector3.Lerp(from, to, elapsed / time);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.localScale = to;
    }

    IEnumerator GlitchEffect()
    {
        while (isHovered)
        {
            Vector3 glitchOffset = new Vector3(
                UnityEngine.Random.Range(-0.5f, 0.5f),
                UnityEngine.Random.Range(-0.5f, 0.5f),
                0
            );
            // Each offset is applied to originalPosition, not added to the current position, so
            // the jitter stays within 0.5 units either way and never drifts.
            transform.localPosition = originalPosition + glitchOffset;

            if (tmpText != null)
            {
                // Rebuilding the mesh first discards the previous tick's vertex offsets, so
                // per-character offsets do not accumulate.
                tmpText.ForceMeshUpdate();
                TMP_TextInfo textInfo = tmpText.textInfo;

                for (int i = 0; i < textInfo.characterCount; i++)
                {
                    if (textInfo.characterInfo[i].isVisible)
                    {
                        int vertexIndex = textInfo.characterInfo[i].vertexIndex;
                        Vector3[] verts = textInfo.meshInfo[textInfo.characterInfo[i].materialReferenceIndex].vertices;
                        Vector3 glitch = new Vector3(
                            UnityEngine.Random.Range(-0.5f, 0.5f),
                            UnityEngine.Random.Range(-0.5f, 0.5f),
                            0
                        );

                        // Each visible character is a quad of four vertices starting at
                        // vertexIndex. Moving all four by the same offset shifts the glyph without
                        // distorting it.
                        verts[vertexIndex + 0] += glitch;
                        verts[vertexIndex + 1] += glitch;
                        verts[vertexIndex + 2] += glitch;
                        verts[vertexIndex + 3] += glitch;
                    }
                }

                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    tmpText.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
                }
            }

            // A random pause of 20 to 50 ms gives roughly 20 to 50 jitter updates per second.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.05f));
        }
    }
}
