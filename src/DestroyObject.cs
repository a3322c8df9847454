using UnityEngine;

/// <summary>
/// After three seconds, removes every object named "Plane (1)(Clone)".
/// </summary>
public class DestroyObject : MonoBehaviour
{
    void Start()
    {
        // Запускаем метод через 3 секунды
        Invoke("DestroyPlanes", 3f);
    }

    private void DestroyPlanes()
    {
        // Находим все объекты с именем "Plane (1)(Clone)"
        GameObject[] planes = Resources.FindObjectsOfTypeAll<GameObject>();

        foreach (GameObject plane in planes)
        {
            if (plane.name == "Plane (1)(Clone)")
            {
                Destroy(plane);
            }
        }
    }
}
