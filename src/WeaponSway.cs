using UnityEngine;

public class WeaponSway : MonoBehaviour
{
    public float swayAmount = 0.05f; // Насколько сильно оружие отклоняется
    public float smoothAmount = 6f; // Скорость сглаживания

    private Vector3 initialPosition; // Исходная позиция оружия

    void Start()
    {
        initialPosition = transform.localPosition;
    }

    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X"); // Двигаем мышь влево-вправо
        float mouseY = Input.GetAxis("Mouse Y"); // Двигаем мышь вверх-вниз

        // Рассчитываем новые координаты
        Vector3 swayPosition = new Vector3(-mouseX, -mouseY, 0) * swayAmount;

        // Плавное движение
        transform.localPosition = Vector3.Lerp(transform.localPosition, initialPosition + swayPosition, Time.deltaTime * smoothAmount);
    }
}
