using UnityEngine;

/// <summary>
/// Shakes the assigned camera once, on the first trigger entry by any collider, not only the
/// player.
/// </summary>
public class CameraShakeOnTrigger : MonoBehaviour
{
    public Camera playerCamera; // Камера
    public float shakeDuration = 1f; // Длительность тряски
    public float shakeIntensity = 10f; // Очень сильная тряска
    private Vector3 originalPosition; // Исходная позиция камеры
    private bool hasTriggered = false; // Флаг для первого срабатывания

    void OnTriggerEnter(Collider other)
    {
        if (!hasTriggered && playerCamera != null)
        {
            hasTriggered = true; // Отмечаем, что тряска уже была
            // Local position is stored so the camera returns to its spot relative to its parent.
            originalPosition = playerCamera.transform.localPosition; // Запоминаем исходную позицию
            StartCoroutine(ShakeCamera()); // Тряска камеры
        }
    }

    private System.Collections.IEnumerator ShakeCamera()
    {
        float elapsed = 0.0f;

        // Тряска с сильной амплитудой
        while (elapsed < shakeDuration)
        {
            // Используем Random.Range для рандомизации смещения для тряски
            float xOffset = Random.Range(-1f, 1f) * shakeIntensity * Time.deltaTime;
            // Offset scales with frame time: at intensity 10 and 60 fps the shift is at most about
            // 0.17 units.
            float yOffset = Random.Range(-1f, 1f) * shakeIntensity * Time.deltaTime;
            playerCamera.transform.localPosition = originalPosition + new Vector3(xOffset, yOffset, 0f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Возвращаем камеру на исходное место после тряски
        playerCamera.transform.localPosition = originalPosition;
    }
}
