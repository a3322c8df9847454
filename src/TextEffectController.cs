/*
 * Shows the current level's title as fading, shaking text. Start picks the title by level number,
 * hides it at zero alpha and stores the rest positions of the generated glyph vertices. The
 * animation starts either a fixed delay after Start or, once only, a delay after a Player-tagged
 * collider enters this object's trigger. It fades in, holds and fades out while jittering every
 * glyph vertex around its stored position.
 */
using TMPro;
using UnityEngine;
using System.Collections;

public class TextEffectController : MonoBehaviour
{
    public enum ActivationMode
    {
        /// <summary>
        /// Starts the animation appearDelay seconds after Start.
        /// </summary>
        ByTime,
        /// <summary>
        /// Starts it triggerDelay seconds after the player enters the trigger; later entries do
        /// nothing.
        /// </summary>
        ByTrigger
    }

    /// <summary>
    /// One-based: level 1 shows the first title, level 11 shows "DUSTVEIL OUTPOST".
    /// </summary>
    public int level = 1;
    public ActivationMode activationMode;
    public float appearDelay = 5f; // Задержка перед появлением текста
    public float triggerDelay = 2f;
    public float fadeInDuration = 1.5f;
    public float holdDuration = 1f;
    public float fadeOutDuration = 1.5f;
    /// <summary>
    /// Maximum offset per axis, in mesh units, drawn separately for each glyph vertex every frame.
    /// </summary>
    public float shakeIntensity = 0.1f;

    public TextMeshProUGUI textMesh;
    private bool isTriggered = false;
    /// <summary>
    /// Rest vertex positions per sub-mesh, indexed like textInfo.meshInfo, captured in Start.
    /// </summary>
    private Vector3[][] originalVertices;

    private readonly string[] levelTexts = new string[]
    {
        "THE WASTELAND OF OMENS",   // Level 1
        "NIGHT IN HELL",
        "DEPTH OF SORROW",
        "HEART OF THE RIFT",
        "THE ABYSS OF FATES",
        "ROTTING TREE",
        "DROWNING HAMLET",
        "LAKE OF SINS",
        "REED MAZE",
        "PALACE OF THE DROWNED",
        "DUSTVEIL OUTPOST",         // Level 11
        "THE GALLOWS SQUARE",
        "SPECTER’S SALOON",
        "THE FORSAKEN RAILROAD",
        "DUEL AT DAWN",
        "STREET OF THE LOST",
        "RUINED CATHEDRAL",
        "TRAIN CROSSROADS",
        "HALL OF FATES",
        "CLOCKMAKER’S TOWER",
        "FROZEN FOREST",            // Level 21
        "LAKE OF THE FROZEN",
        "CAVERNS OF FROST",
        "SNOW KING’S ABODE",
        "RIFT OF TIME",
        "TOWER GATE",
        "HALL OF SINS",
        "CHAMBER OF TRIALS",
        "EDGE OF REDEMPTION",
        "JUDGMENT OF HARRIS",
        "FIELDS OF AGONY",          // Level 31
        "BLAZING CHASM",
        "VALLEY OF WAR",
        "MOLTEN CITY",
        "FORGE OF TORMENT",
        "BUTCHER’S GATE",
        "WOMB OF SIN",
        "CORRIDORS OF SUFFERING",
        "BLOOD WELL",
        "HEART OF HELL",
        "OBSIDIAN PASSAGE",
        "LIBRARY OF THE DAMNED",    // Level 41
        "VAULT OF SOULS",
        "ENDLESS STAIRWAY",
        "HALL OF THE SUPREME JUDGE",
        "RIFT OF DESPAIR",
        "BLACK FALLS",
        "THRONE OF THE DECEIVER",
        "BROKEN COSMOS",
        "THE FINAL ENEMY",
        "ENTRANCE TO THE ABYSS",
        "ROTTING HOLLOW",           // Level 51
        "DARK HEART",
        "ENDLESS COFFINS",
        "CHAPEL OF AGONY",
        "GATES OF THE VOID",
        "SQUARE OF OBLIVION",
        "TOWER OF DECAY",
        "THRONE OF THE BETRAYER",
        "ABANDONED OUTPOST",
        "TIME RIFT",
        "THE LOST WORLD",           // Level 61
        "WARPED CITY",
        "MAZE OF MADNESS",
        "GATES OF OBLIVION",
        "FUNERAL FURNACES",
        "WALL OF CURSES",
        "WELL OF FIRE",
        "ARENA OF THE FORGEMASTERS",
        "BLADE OF FATE",
        "GATE OF SILENCE",
        "MAUSOLEUM OF THE FALLEN",  // Level 71
        "VALLEY OF DUST",
        "SHARD OF DIVINITY",
        "THE END OF THE ROAD",
        "ECHOING MAINFRAMES",
        "CATHEDRAL OF RUST",
        "THE BINARY WASTES",
        "GHOST PROCESSORS",
        "THE SINGULARITY PIT",
        "FRACTURED CIRCUITS",
        "THE GLITCHED CATHEDRAL",   // Level 81
        "MACHINE GOD’S THRONE",
        "THE ABYSSAL CORE",
        "TERMINAL OBLIVION",
        "WINGLESS SANCTUM",
        "BROKEN HARPS",
        "THRONE OF THE FALLEN",
        "GARDEN OF ASHES",
        "THE SILENT CHOIR",
        "BLOODIED BANNERS",
        "FIELD OF MARTYRS",           // Level 91
        "THE BURNING CHAPEL",
        "HELM OF THE LOST",
        "JUDGMENT OF THE DAMNED",
        "ECHOING SCROLLS",
        "THE SHATTERED VISION",
        "THE BLIND ORACLE",
        "TEMPLE OF UNHEARD PRAYERS",
        "THE FORGOTTEN REVELATION",
        "THE SUNKEN CROSSROADS",
        "BELLS OF THE ABYSS",
        "THE WEEPING DOCKS",          // Level 101
        "CATHEDRAL OF THE DROWNED",
        "LEVIATHAN’S WAKE",
        "VERDANT HAVEN",
        "BLOOMING MEADOWS",
        "CRYSTAL WATERS",
        "HALLOWED GROVE",
        "EDEN’S THRESHOLD",
        "ANGELIC BLOOM",
        "GOLDEN ORCHARD",
        "RADIANT PATHWAY",
        "LUMINOUS LAKE",
        "THRONE OF LIGHT",
        "THE SILENT OASIS",
        "HARMONY FALLS",
        "WHISPERING WINDS",
        "CELESTIAL FOUNTAIN",
        "ALTAR OF SERENITY",
        "ETERNAL GATE",
        "COLUMN OF HOPE",
        "THE SKY’S EMBRACE",       // Level 121
        "THE DIVINE STEPS",
        "HEAVEN’S SUMMIT",
        "THE RADIANT COURT",
        "BLESSED HILLS",
        "THE SACRED LAKE",
        "CHAMBER OF TRANQUILITY",
        "CROWN OF GLORY",
        "THE HORIZON OF LIGHT",
        "THE DAWN OF ETERNITY",
        "THE INFINITE GARDEN",
        "THE PEACEFUL SKY",
        "THRONE OF THE DIVINE LIGHT" // Level 133
    };

    void Start()
    {
        // Предустановленный текст из массива в зависимости от номера уровня
        if (level >= 1 && level <= levelTexts.Length)
        {
            // Arrays are zero-based, so the one-based level is shifted down by one.
            textMesh.text = levelTexts[level - 1];
        }
        else
        {
            Debug.LogWarning("Level out of range! Using default text.");
            // Any level below 1 or past the end of levelTexts shows this placeholder.
            textMesh.text = "UNKNOWN LEVEL";
        }
        // White at zero alpha keeps the text invisible until the animation raises alpha.
        textMesh.color = new Color(1, 1, 1, 0);
        gameObject.SetActive(true);
        // Builds the mesh for the new text now so textInfo holds its vertices before they are
        // copied.
        textMesh.ForceMeshUpdate();
        TMP_TextInfo textInfo = textMesh.textInfo;
        originalVertices = new Vector3[textInfo.meshInfo.Length][];
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            // Copies are kept because the animation overwrites the live vertices each frame;
            // offsetting from these keeps the shake from drifting.
            originalVertices[i] = (Vector3[])textInfo.meshInfo[i].vertices.Clone();
        }

        // In ByTrigger mode, OnTriggerEnter starts the animation instead.
        if (activationMode == ActivationMode.ByTime)
        {
            StartCoroutine(ActivateByTime());
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (activationMode == ActivationMode.ByTrigger && other.CompareTag("Player") && !isTriggered)
        {
            // Set before the coroutine starts so repeated entries during the delay cannot start a
            // second animation.
            isTriggered = true;
            StartCoroutine(ActivateByTrigger());
        }
    }

    IEnumerator ActivateByTime()
    {
        yield return new WaitForSeconds(appearDelay);
        // Runs as its own coroutine, so this one ends at once.
        StartCoroutine(AnimateText());
    }

    IEnumerator ActivateByTrigger()
    {
        yield return new WaitForSeconds(triggerDelay);
        StartCoroutine(AnimateText());
    }

    IEnumerator AnimateText()
    {
        TMP_TextInfo textInfo = textMesh.textInfo;
        // With the defaults 1.5 + 1 + 1.5 the whole effect lasts 4 seconds.
        float totalDuration = fadeInDuration + holdDuration + fadeOutDuration;
        float elapsed = 0f;

        while (elapsed < totalDuration)
        {
            // Time advances before alpha is computed, so the first frame already shows a little of
            // the fade-in.
            elapsed += Time.deltaTime;

            // Фейд-ин и фейд-аут управляют alpha
            float alpha;
            if (elapsed < fadeInDuration)
            {
                // For example 0.75 s into a 1.5 s fade-in gives alpha 0.5.
                alpha = Mathf.Lerp(0, 1, elapsed / fadeInDuration);
                Debug.Log($"Fade In: Alpha = {alpha}");
            }
            else if (elapsed < fadeInDuration + holdDuration)
            {
                alpha = 1;
                Debug.Log($"Hold: Alpha = {alpha}");
            }
            else
            {
                // For example at 3.25 s with defaults, (3.25 − 1.5 − 1) / 1.5 = 0.5, so alpha is
                // 0.5; Lerp clamps t, so progress past 1 gives 0.
                float fadeOutProgress = (elapsed - fadeInDuration - holdDuration) / fadeOutDuration;
                alpha = Mathf.Lerp(1, 0, fadeOutProgress);
                Debug.Log($"Fade Out: Alpha = {alpha}");
            }

            // Red, green and blue are forced to white, overriding any colour set on the text.
            textMesh.color = new Color(1, 1, 1, alpha); // Применяем alpha

            // Анимация вершин
            for (int i = 0; i < textInfo.characterCount; i++)
            {
                TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible)
                    continue;

                int vertexIndex = charInfo.vertexIndex;
                Vector3[] vertices = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;

                for (int j = 0; j < 4; j++)
                {
                    // Each vertex gets its own random offset, so glyph quads warp as well as move.
                    Vector3 original = originalVertices[charInfo.materialReferenceIndex][vertexIndex + j];
                    Vector3 offset = new Vector3(
                        Random.Range(-shakeIntensity, shakeIntensity),
                        Random.Range(-shakeIntensity, shakeIntensity),
                        0
                    );

                    vertices[vertexIndex + j] = original + offset;
                }
            }

            // Pushes the changed vertex positions to the rendered mesh.
            textMesh.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
            yield return null;
        }

        // The glyphs stay at their last shaken positions, hidden by zero alpha.
        textMesh.color = new Color(1, 1, 1, 0); // Убедимся, что alpha точно 0 в конце
    }
}
