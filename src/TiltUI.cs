using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TiltUI : MonoBehaviour
{
    public float tiltAngleX = 10f; // Наклон по оси X
    public float tiltAngleY = 10f; // Наклон по оси Y
    public float tiltAngleZ = 10f; // Наклон по оси Z

    private RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        ApplyTilt(); // Применяем наклон сразу при старте
    }

    public void ApplyTilt()
    {
        rectTransform.localRotation = Quaternion.Euler(tiltAngleX, tiltAngleY, tiltAngleZ);
    }
}
