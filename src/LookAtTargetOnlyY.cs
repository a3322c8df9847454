using UnityEngine;

/// <summary>
/// Turns toward the target only around the vertical axis, with a fixed model correction applied
/// after.
/// </summary>
public class LookAtTargetOnlyY : MonoBehaviour
{
    public Transform target;              // Основной объект, на который смотрим
    public Transform textObject;          // Объект с текстом, который мы перемещаем
    private Quaternion initialRotation;   // Начальная ротация основного объекта
    public bool invertDirection;          // Параметр для инверсии направления

    private Quaternion textRotationOffset;                 // Ротация для текстового объекта
    private Vector3 textLocalPosition = new Vector3(0.247f, 0.409f, 0.681f); // Локальная позиция текста

    void Start()
    {
        // Задаём начальную ротацию основного объекта
        initialRotation = Quaternion.Euler(-90f, 0f, 270f);

        // Устанавливаем начальную ротацию для текста
        textRotationOffset = Quaternion.Euler(-10.932f, -34.196f, 0f);
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }

        // Рассчитываем направление к цели только по оси Y
        Vector3 directionToTarget = target.position - transform.position;
        // Flattening keeps the object upright whatever the height difference is.
        directionToTarget.y = 0;

        // LookRotation of a zero vector is undefined, so the rotation is left alone when the
        // target is straight above or below.
        if (directionToTarget != Vector3.zero)
        {
            // Рассчитываем новый поворот по оси Y для основного объекта
            Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);

            // Применяем инвертирование
            if (invertDirection)
            {
                targetRotation *= Quaternion.Euler(0f, 180f, 0f);
            }

            transform.rotation = targetRotation * initialRotation;

            // Двигаем и поворачиваем текстовый объект, если он назначен
            if (textObject != null)
            {
                // Преобразуем локальную позицию текста в мировые координаты
                textObject.position = transform.position + transform.TransformDirection(textLocalPosition);

                // Поворачиваем текст вместе с основным объектом
                textObject.rotation = targetRotation * textRotationOffset;
            }
        }
    }
}
