using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies the surface texture into a writable texture at a fixed size and stamps blood sprites into
/// it at hit UVs.
/// </summary>
public class BloodPainter : MonoBehaviour
{
    [SerializeField] private int textureWidth = 1024;          // Ширина текстуры
    [SerializeField] private int textureHeight = 1024;          // Высота текстуры
    [SerializeField] public Texture2D bloodTexture;            // Текстура для рисования
    /// <summary>
    /// Stamp size in texture pixels is the sprite size times this, so 0.2 turns a 256-pixel sprite
    /// into a 51-pixel stamp.
    /// </summary>
    [SerializeField] private float bloodScale = 0.2f;          // Масштаб текстуры крови

    private Texture2D paintedTexture;                       // Итоговая текстура
    private HashSet<Vector2Int> paintedPixels = new HashSet<Vector2Int>(); // Множество нарисованных точек
    private Renderer rend;                                  // Рендерер поверхности
    /// <summary>
    /// Hits are queued so each frame stamps only a bounded number of them.
    /// </summary>
    private Queue<(Vector2 uv, Vector3 pos)> pendingSplats = new Queue<(Vector2, Vector3)>(); // Очередь точек
    private bool needsUpdate;                               // Флаг обновления

    #region Инициализация
    void Start()
    {
        rend = GetComponent<Renderer>();
        // Reading .material creates a per-renderer copy of the material, so painting affects only
        // this object.
        if (!rend || !rend.material.mainTexture)
        {
            Debug.LogError("Нет рендера или текстуры на " + gameObject.name);
            enabled = false;
            return;
        }

        // 1. Получаем параметры тайлинга (Tiling) и смещения (Offset) материала
        Vector2 originalScale = rend.material.mainTextureScale;
        Vector2 originalOffset = rend.material.mainTextureOffset;

        // 2. Создаём новую текстуру с учётом тайлинга и смещения
        paintedTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false);

        // 3. Рассчитываем UV-координаты для правильного копирования
        Color[] originalPixels = CreateTiledTexture((Texture2D)rend.material.mainTexture, originalScale, originalOffset);
        paintedTexture.SetPixels(originalPixels);
        paintedTexture.filterMode = FilterMode.Point;
        paintedTexture.Apply();

        // 4. Назначаем новую текстуру в материал
        rend.material.mainTexture = paintedTexture;

        // 5. Сбрасываем тайлинг после переноса
        rend.material.mainTextureScale = Vector2.one;
        rend.material.mainTextureOffset = Vector2.zero;

        if (!bloodTexture)
            Debug.LogError("Назначьте bloodTexture!");
    }
    #endregion

    #region Обновление
    void Update()
    {
        if (!needsUpdate || pendingSplats.Count == 0) return;

        // Обрабатываем до 10 пятен за кадр для оптимизации
        int processed = Mathf.Min(pendingSplats.Count, 10);
        for (int i = 0; i < processed; i++)
        {
            var (uv, pos) = pendingSplats.Dequeue();
            PaintBloodInternal(uv, pos);
        }

        // Применяем изменения после обработки всех точек
        if (pendingSplats.Count == 0)
        {
            paintedTexture.Apply();
            needsUpdate = false;
        }
    }
    #endregion

    private Color[] CreateTiledTexture(Texture2D source, Vector2 tiling, Vector2 offset)
    {
        Color[] pixels = source.GetPixels();
        Color[] newPixels = new Color[textureWidth * textureHeight];
        int sourceWidth = source.width;
        int sourceHeight = source.height;

        // Рассчитываем UV-координаты для поворотов и смещений
        for (int y = 0; y < textureHeight; y++)
        {
            float v = (float)y / textureHeight;
            v = (v * tiling.y + offset.y);
            // Only the fractional part of the tiled coordinate is used, so v=1.25 samples the
            // source at 25% height, like wrap mode.
            int sourceY = Mathf.Clamp((int)((v - Mathf.Floor(v)) * (sourceHeight - 1)), 0, sourceHeight - 1);

            for (int x = 0; x < textureWidth; x++)
            {
                float u = (float)x / textureWidth;
                u = (u * tiling.x + offset.x);
                int sourceX = Mathf.Clamp((int)((u - Mathf.Floor(u)) * (sourceWidth - 1)), 0, sourceWidth - 1);

                newPixels[y * textureWidth + x] = pixels[sourceY * sourceWidth + sourceX];
            }
        }

        return newPixels;
    }

    /// <summary>
    /// Добавляет кровь в очередь для отрисовки
    /// </summary>
    #region Публичные методы
    /// <summary>
    /// Добавляет запись о новой кляксе крови
    /// </summary>
    /// <param name="uv">UV-координаты попадания</param>
    /// <param name="worldPosition">Мировые координаты точки попадания</param>
    public void PaintBlood(Vector2 uv, Vector3 worldPosition)
    {
        if (!bloodTexture)
            return;

        // Проверяем, что точка ещё не нарисована
        int x = (int)(uv.x * textureWidth);
        int y = (int)(uv.y * textureHeight);
        Vector2Int pixel = new Vector2Int(x, y);

        // Checks only pixels already painted; several identical hits still queued are all stamped.
        if (paintedPixels.Contains(pixel))
            return;

        pendingSplats.Enqueue((uv, worldPosition));
        needsUpdate = true;
    }
    #endregion

    /// <summary>
    /// Отрисовывает кровь в текстуре
    /// </summary>
    private void PaintBloodInternal(Vector2 uv, Vector3 worldPos)
    {
        int x = (int)(uv.x * textureWidth);
        int y = (int)(uv.y * textureHeight);
        Vector2Int pixel = new Vector2Int(x, y);

        int halfW = (int)(bloodTexture.width * 0.5f * bloodScale);
        int halfH = (int)(bloodTexture.height * 0.5f * bloodScale);

        // Добавляем точку в множество
        paintedPixels.Add(pixel);

        Color[] bloodPixels = bloodTexture.GetPixels();

        // Обрабатываем только пиксели вокруг точки, чтобы сохранить фон
        for (int by = -halfH; by < halfH; by++)
        {
            int pixelY = y + by;
            if (pixelY < 0 || pixelY >= textureHeight)
                continue;

            for (int bx = -halfW; bx < halfW; bx++)
            {
                int pixelX = x + bx;
                if (pixelX < 0 || pixelX >= textureWidth)
                    continue;

                // Dividing by the scale maps each stamp pixel back to the sprite; at 0.2 every
                // fifth sprite pixel is read.
                int scaledBx = (int)((bx + halfW) / bloodScale);
                int scaledBy = (int)((by + halfH) / bloodScale);
                Color bloodPixel = bloodPixels[scaledBy * bloodTexture.width + scaledBx];

                // Если пиксель крови прозрачный, берём существующий пиксель из текстуры
                paintedTexture.SetPixel(pixelX, pixelY,
                    bloodPixel.a > 0 ? bloodPixel : paintedTexture.GetPixel(pixelX, pixelY));
            }
        }
    }
}
