/*
 * Paints TextMeshPro vertices with a colour wave that runs along a chosen angle and scrolls over
 * unscaled time, in edit mode as well as play mode. Each refresh rebuilds the mesh, projects every
 * visible vertex onto the angle's direction and maps it to 0..1 between the extreme projections.
 * That value becomes a sine blend between the two colours, and the colours are written back into
 * each sub-mesh.
 */
using UnityEngine;
using TMPro;

[ExecuteAlways]
[RequireComponent(typeof(TMP_Text))]
public class GradientTextAngle : MonoBehaviour
{
    public Color startColor = Color.red;
    public Color endColor = Color.blue;
    [Range(0, 360)]
    public float angle = 45f;
    /// <summary>
    /// Colour cycles per second; the pattern shifts by one full cycle every 1 / scrollSpeed
    /// seconds.
    /// </summary>
    public float scrollSpeed = 1f;

    private TMP_Text tmpText;
    private TMP_TextInfo textInfo;

    private void Awake()
    {
        tmpText = GetComponent<TMP_Text>();
    }

    private void OnEnable()
    {
        tmpText.ForceMeshUpdate();
        ApplyGradient(GetTimeOffset());
    }

    private void Update()
    {
        // Recomputed every frame so the gradient keeps scrolling and follows text edits.
        ApplyGradient(GetTimeOffset());
    }

    /// <summary>
    /// Рассчитывает смещение для анимации, используя не зависимое от паузы время.
    /// </summary>
    private float GetTimeOffset()
    {
        return Time.unscaledTime * scrollSpeed;
    }

    private void ApplyGradient(float timeOffset)
    {
        // Обновляем mesh, чтобы получить актуальную геометрию
        tmpText.ForceMeshUpdate();
        textInfo = tmpText.textInfo;

        Vector2 direction = AngleToDirection(angle);
        float min = float.MaxValue;
        float max = float.MinValue;

        // Определяем минимальные и максимальные проекции вершин по выбранному направлению
        for (int i = 0; i < textInfo.characterCount; i++)
        {
            TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible)
                continue;

            int vertexIndex = charInfo.vertexIndex;
            int materialIndex = charInfo.materialReferenceIndex;
            Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;
            for (int j = 0; j < 4; j++)
            {
                // Casting to Vector2 drops z, so the projection measures position along the
                // gradient direction in the text's plane.
                float value = Vector2.Dot((Vector2)vertices[vertexIndex + j], direction);
                if (value < min) min = value;
                if (value > max) max = value;
            }
        }
        float dataRange = max - min;
        // Guards the division below against a zero span.
        if (dataRange == 0f)
            dataRange = 0.0001f;

        // Присваиваем цвет каждой вершине с учетом бесконечного смещения
        for (int i = 0; i < textInfo.characterCount; i++)
        {
            TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible)
                continue;

            int vertexIndex = charInfo.vertexIndex;
            int materialIndex = charInfo.materialReferenceIndex;
            Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;
            Color32[] vertexColors = textInfo.meshInfo[materialIndex].colors32;

            for (int j = 0; j < 4; j++)
            {
                float projection = Vector2.Dot((Vector2)vertices[vertexIndex + j], direction);
                float normalized = (projection - min) / dataRange;
                // Добавляем timeOffset, используя не зависящее от паузы время
                float blend = (Mathf.Sin(timeOffset * Mathf.PI * 2 + normalized * Mathf.PI * 2) + 1f) / 2f;
                // One sine period spans the text. With timeOffset 0, normalized 0 gives blend 0.5
                // (midway colour), 0.25 gives blend 1 (pure endColor) and 0.75 gives blend 0 (pure
                // startColor).
                vertexColors[vertexIndex + j] = Color.Lerp(startColor, endColor, blend);
            }
        }

        // Обновляем цвета в mesh каждого материала
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            var meshInfo = textInfo.meshInfo[i];
            // Copies the new colours into each sub-mesh and redraws it, since until now only the
            // textInfo arrays were edited.
            meshInfo.mesh.colors32 = meshInfo.colors32;
            tmpText.UpdateGeometry(meshInfo.mesh, i);
        }
    }

    /// <summary>
    /// Преобразует угол (в градусах) в нормализованное направление.
    /// 0° – по оси X, 90° – по оси Y.
    /// </summary>
    private Vector2 AngleToDirection(float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        // For example 45° gives about (0.707, 0.707); cos and sin already form a unit vector.
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)).normalized;
    }
}
