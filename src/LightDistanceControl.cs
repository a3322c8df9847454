using UnityEngine;

/// <summary>
/// Turns the light on within activationDistance and off beyond it, changing enabled only when the
/// state changes.
/// </summary>
public class LightDistanceControl : MonoBehaviour
{
    public Light pointLight;  // Ссылка на источник света (Point Light)
    public Transform player;  // Ссылка на трансформ игрока
    public float activationDistance = 50f;  // Дистанция включения света

    void Update()
    {
        // Рассчитываем расстояние между источником света и игроком
        float distance = Vector3.Distance(player.position, transform.position);

        // Если игрок входит в зону действия, включаем источник света
        if (distance <= activationDistance && !pointLight.enabled)
        {
            pointLight.enabled = true;
        }
        // Если игрок уходит из зоны действия, выключаем источник света
        else if (distance > activationDistance && pointLight.enabled)
        {
            pointLight.enabled = false;
        }
    }
}
