using UnityEngine;

/// <summary>
/// Jumps the material's main texture offset to a random spot at a fixed interval, giving a noise
/// flicker.
/// </summary>
public class TextureNoiseScroll : MonoBehaviour
{
    public Material material; // Ссылка на материал
    public float changeInterval = 0.1f; // Интервал смены текстуры
    public float maxOffset = 1f; // Максимальное смещение текстуры
    private float timer = 0; // Таймер для смены текстуры

    void Update()
    {
        // Увеличиваем таймер
        timer += Time.deltaTime;

        // Проверяем, прошло ли достаточно времени для смены текстуры
        if (timer >= changeInterval)
        {
            // Сбрасываем таймер
            timer = 0;

            // Генерируем случайное смещение
            float randomX = UnityEngine.Random.Range(-maxOffset, maxOffset);
            // With maxOffset 1 each axis lands anywhere in [-1, 1]. This edits the shared material
            // asset, so every renderer using it changes.
            float randomY = UnityEngine.Random.Range(-maxOffset, maxOffset);

            // Изменяем смещение текстуры
            material.mainTextureOffset = new Vector2(randomX, randomY);
        }
    }
}
