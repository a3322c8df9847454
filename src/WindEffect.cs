/*
 * Sways a visual transform back and forth along windDirection by a sine of time, with amplitude
 * windStrength and angular speed windSpeed. With the defaults it moves 0.05 units either way, with
 * a period of about 6.3 seconds.
 */
using UnityEngine;

public class WindEffect : MonoBehaviour
{
    // Направление ветра
    public Vector3 windDirection = Vector3.right;
    // Сила ветра
    public float windStrength = 0.05f;
    // Скорость изменения
    public float windSpeed = 1f;

    public Transform visualTarget; // Укажи только визуальный объект (например, Mesh)

    private Vector3 initialLocalPosition;

    void Start()
    {
        if (visualTarget == null)
        {
            visualTarget = transform;
        }

        initialLocalPosition = visualTarget.localPosition;
    }

    void Update()
    {
        float windInfluence = Mathf.Sin(Time.time * windSpeed) * windStrength;
        visualTarget.localPosition = initialLocalPosition + windDirection.normalized * windInfluence;
    }

    public Vector3 GetWindInfluence()
    {
        return windDirection.normalized * windStrength * Mathf.Sin(Time.time * windSpeed);
    }
}
