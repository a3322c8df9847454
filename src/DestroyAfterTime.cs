using UnityEngine;

/// <summary>
/// Removes only instantiated copies, whose names Unity suffixes with "(Clone)", 15 seconds after
/// they start.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    void Start()
    {
        // Проверяем, что объект клонирован и активен
        if (gameObject.name.Contains("(Clone)") && gameObject.activeInHierarchy)
        {
            // Запускаем уничтожение через 15 секунд
            Destroy(gameObject, 15f);
        }
    }
}
