using UnityEngine;

/// <summary>
/// Destroys itself after lifetime seconds, but only on a clone of the exact name checked.
/// </summary>
public class Destroyer2 : MonoBehaviour
{
    public float lifetime = 15f; // Время жизни объекта в секундах

    void Start()
    {
        // Проверяем, что имя объекта равно "Plane (1)(Clone)"
        if (gameObject.name == "Plane (1)(Clone)")
        {
            // The name must match exactly, so a renamed prefab or nested clone is never destroyed.
            StartCoroutine(DestroyObjectAfterTime());
        }
    }

    private System.Collections.IEnumerator DestroyObjectAfterTime()
    {
        yield return new WaitForSeconds(lifetime); // Ждём время жизни
        Destroy(gameObject); // Уничтожаем объект
    }
}
