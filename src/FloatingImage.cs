using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sways and pulses this object's transform around the pose it had in Awake.
/// </summary>
public class FloatingImage : MonoBehaviour
{
    public Image targetImage; // Ссылка на UI-изображение
    public float floatSpeed = 1.0f; // Скорость покачивания (уменьшена для медленного движения)
    public float floatAmount = 5.0f; // Амплитуда покачивания
    public float scaleAmount = 0.05f; // Амплитуда изменения масштаба
    public float scaleSpeed = 1.5f; // Скорость изменения размера (чуть медленнее для плавности)
    
    private Vector3 originalScale; // Оригинальный размер изображения
    private Quaternion originalRotation; // Оригинальный поворот изображения
    private bool isActive = true; // Флаг активности анимации

    private void Awake()
    {
        if (targetImage == null)
            targetImage = GetComponent<Image>();

        // Recorded once, so changes made later by other scripts get overwritten by Update.
        originalScale = transform.localScale;
        originalRotation = transform.rotation;
    }

    private void OnEnable()
    {
        ResetState();
        isActive = true; // Включаем анимацию
    }

    private void OnDisable()
    {
        // Resets the pose so the object comes back unrotated and unscaled. Update doesn't run
        // while the component is disabled anyway.
        ResetState();
        isActive = false; // Выключаем анимацию
    }

    private void Update()
    {
        if (!isActive)
            return; // Если анимация выключена, выходим

        // Покачивание вперед-назад
        float floatOffset = Mathf.Sin(Time.time * floatSpeed) * floatAmount;
        // With floatAmount 5, the rotation swings between -5 and +5 degrees on Z.
        transform.rotation = originalRotation * Quaternion.Euler(0, 0, floatOffset);

        // Плавное изменение размера
        float scaleFactor = 1.0f + Mathf.Sin(Time.time * scaleSpeed) * scaleAmount;
        // With scaleAmount 0.05, the scale varies between 0.95x and 1.05x.
        transform.localScale = originalScale * scaleFactor;
    }

    private void ResetState()
    {
        transform.localScale = originalScale; // Возвращаем исходный размер
        transform.rotation = originalRotation; // Возвращаем исходную ориентацию
    }
}
