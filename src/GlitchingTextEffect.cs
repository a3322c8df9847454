/*
 * Spawns short-lived glitching phrases at random spots on a canvas. Start caches the canvas rect
 * and begins an endless loop that creates one to three texts per round, each from a random prefab
 * and phrase. Each text runs its own lifetime coroutine: a jitter loop starts alongside a fade-in,
 * hold and fade-out, and after the fade-out the jitter is stopped and the text destroyed. The
 * jitter shakes the whole text around its spawn point and nudges each visible character's quad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class GlitchingTextEffect : MonoBehaviour
{
    public float glitchFrequency = 0.05f;
    /// <summary>
    /// Seconds a phrase stays fully visible between its 0.5 s fade-in and 0.5 s fade-out, so each
    /// text lives about textDisplayDuration plus one second.
    /// </summary>
    public float textDisplayDuration = 2f; // Синхронизируем с fade effect

    public TMP_Text tmpTextPrefab1;
    public TMP_Text tmpTextPrefab2;
    public TMP_Text tmpTextPrefab3;

    private RectTransform canvasRectTransform;

    private string[] phrases = new string[]
    {
    "BLOOD FOR REDEMPTION!",
    "THE DESCENT BEGINS.",
    "INFERNO AWAITS.",
    "EMBRACE THE VOID.",
    "JUDGEMENT IS HERE.",
    "REPENT OR FALL.",
    "THE RIVER OF SOULS.",
    "HEAVEN OR HELL?",
    "RAGE UNLEASHED.",
    "DOOMED TO SUFFER.",
    "FORGIVENESS DENIED.",
    "SINS NEVER FORGOTTEN.",
    "THE TRIALS BEGIN.",
    "CHAOS IS COMING.",
    "THE SEALS WILL BREAK.",
    "NO ESCAPE.",
    "HEAR THE WAIL OF DAMNED.",
    "PENANCE AWAITS.",
    "ONLY PAIN REMAINS.",
    "THE REVELATION IS NEAR.",
    "CLEANSE WITH FIRE.",
    "YOUR FATE IS SEALED.",
    "THE DEPTHS WHISPER.",
    "SOULS IN TORMENT.",
    "ETERNITY BURNS.",
    "THE FLAMES REMEMBER.",
    "SUFFER IN SILENCE.",
    "A PRAYER WON'T SAVE YOU.",
    "REDEMPTION IS A LIE.",
    "THE BEAST STIRS.",
    "WRATH WITHOUT END.",
    "SIN FEEDS THE FIRE.",
    "THE PIT CALLS.",
    "NO MERCY DOWN HERE.",
    "REJOICE IN ANGUISH.",
    "YOUR GOD IS ABSENT.",
    "SCREAMS FALL ON DEAF EARS.",
    "THE GATES ARE OPEN.",
    "KNEEL OR BURN.",
    "EVERY STEP IS DAMNATION.",
    "THE EARTH TREMBLES.",
    "REAP WHAT YOU SOW.",
    "YOU CANNOT HIDE.",
    "ONE PATH — DOWNWARD.",
    "THE FIRE NEVER DIES.",
    "DEATH ISN'T ENOUGH.",
    "SILENCE IS BROKEN.",
    "SHADOWS HUNGER.",
    "ASHES TO ASHES.",
    "THE BLOOD WON'T DRY.",
    "SACRIFICE IS MANDATORY.",
    "ABANDON HOPE.",
    "NOTHING LEFT TO SAVE.",
    "DROWN IN FURY.",
    "THE FALLEN RISE.",
    "EXILE ETERNAL.",
    "DARKNESS CRAWLS IN.",
    "JUDGEMENT WITHOUT MERCY.",
    "AN OATH OF SUFFERING.",
    "YOU WALK ALONE."
    };


    void Start()
    {
        // Needs a Canvas on this same object; its rect size bounds where phrases spawn.
        canvasRectTransform = GetComponent<Canvas>().GetComponent<RectTransform>();
        StartCoroutine(SpawnTextLoop());
    }

    IEnumerator SpawnTextLoop()
    {
        while (true)
        {
            int textCount = Random.Range(1, 4); // Генерируем от 1 до 3 фраз
            for (int i = 0; i < textCount; i++)
            {
                SpawnSingleText();
            }

            // The float overload includes both ends, so rounds start 0.7 to 5 seconds apart, and
            // texts from earlier rounds may still be showing.
            yield return new WaitForSeconds(Random.Range(0.7f, 5f)); // Новый цикл появления фраз
        }
    }

    void SpawnSingleText()
    {
        TMP_Text selectedPrefab = GetRandomTextPrefab();
        TMP_Text newText = Instantiate(selectedPrefab, transform);
        newText.text = phrases[Random.Range(0, phrases.Length)];
        newText.rectTransform.localPosition = GetRandomPositionOnScreen();

        // uGUI draws earlier children first, so the first slot puts the new text behind every
        // other child of this object.
        newText.transform.SetSiblingIndex(0);
        StartCoroutine(HandleTextLifetime(newText));
    }

    IEnumerator HandleTextLifetime(TMP_Text text)
    {
        // Kept as a handle so the jitter can be stopped once the fade-out ends.
        Coroutine glitch = StartCoroutine(GlitchLoop(text));

        yield return FadeText(text, true);
        yield return new WaitForSeconds(textDisplayDuration);
        yield return FadeText(text, false);

        StopCoroutine(glitch);
        Destroy(text.gameObject);
    }

    IEnumerator FadeText(TMP_Text text, bool fadeIn)
    {
        float duration = 0.5f;
        float elapsed = 0f;
        // Fading in runs from the text's colour at zero alpha up to that colour, and fading out
        // from it down to zero alpha, so the prefab's own alpha is the visible maximum.
        Color start = fadeIn ? new Color(text.color.r, text.color.g, text.color.b, 0f) : text.color;
        Color end = fadeIn ? text.color : new Color(text.color.r, text.color.g, text.color.b, 0f);

        while (elapsed < duration)
        {
            text.color = Color.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // The loop stops just short of t = 1, so the end colour is set exactly here.
        text.color = end;
    }

    IEnumerator GlitchLoop(TMP_Text text)
    {
        // Captured once so each step offsets from the spawn point instead of drifting
        // cumulatively.
        Vector3 originalPosition = text.transform.localPosition;

        while (true)
        {
            if (text == null)
            {
                yield break; // Останавливаем цикл, если объект уничтожен
            }

            Vector3 randomPositionOffset = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0);
            text.transform.localPosition = originalPosition + randomPositionOffset;
            // Rebuilding the mesh restores unmoved glyph vertices, so the per-character offsets
            // below apply to fresh geometry and do not pile up across steps.
            text.ForceMeshUpdate();

            var textInfo = text.textInfo;
            for (int i = 0; i < textInfo.characterCount; i++)
            {
                if (textInfo.characterInfo[i].isVisible)
                {
                    int vertexIndex = textInfo.characterInfo[i].vertexIndex;
                    Vector3[] vertices = textInfo.meshInfo[textInfo.characterInfo[i].materialReferenceIndex].vertices;

                    Vector3 charOffset = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
                    // Each visible character is a quad of four vertices starting at vertexIndex;
                    // moving all four by one offset shifts the glyph without distorting it.
                    vertices[vertexIndex] += charOffset;
                    vertices[vertexIndex + 1] += charOffset;
                    vertices[vertexIndex + 2] += charOffset;
                    vertices[vertexIndex + 3] += charOffset;
                }
            }

            for (int i = 0; i < textInfo.meshInfo.Length; i++)
            {
                text.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
            }

            yield return new WaitForSeconds(glitchFrequency);
        }
    }


    TMP_Text GetRandomTextPrefab()
    {
        // Range(0, 3) returns 0, 1 or 2, so each prefab has an equal chance.
        int index = Random.Range(0, 3);
        switch (index)
        {
            case 0: return tmpTextPrefab1;
            case 1: return tmpTextPrefab2;
            default: return tmpTextPrefab3;
        }
    }

    Vector3 GetRandomPositionOnScreen()
    {
        float canvasWidth = canvasRectTransform.rect.width;
        float canvasHeight = canvasRectTransform.rect.height;

        // Ranges are centred on zero: a 1920 by 1080 canvas gives x in −960..960 and y in
        // −540..540 relative to the parent.
        float x = Random.Range(-canvasWidth / 2, canvasWidth / 2);
        float y = Random.Range(-canvasHeight / 2, canvasHeight / 2);
        return new Vector3(x, y, 0);
    }
}
