using UnityEngine;

/// <summary>
/// First-person mouse look: Mouse Y tilts this camera (pitch, clamped to ±90°), Mouse X turns the
/// camera and the player's orientation (yaw), which PlayerMovement reads for its directions.
/// </summary>
public class CameraPlayer : MonoBehaviour
{
    // Направление игрока (orientation из PlayerMovement); если не задано, берётся у PlayerMovement
    public Transform orientation;

    private float sensitivity;
    private float xRotation; // Наклон камеры вверх-вниз
    private float yRotation; // Поворот по горизонтали

    void Start()
    {
        // Same key and default as the settings menus.
        sensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 10f);

        if (orientation == null)
        {
            PlayerMovement playerMovement = FindObjectOfType<PlayerMovement>();
            if (playerMovement != null)
            {
                orientation = playerMovement.orientation;
            }
        }

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // Every menu (pause, notes, weapon selection, results) frees the cursor, and the view must
        // not turn while the mouse is used there.
        if (Cursor.lockState != CursorLockMode.Locked)
        {
            return;
        }

        // The mouse axes are already per-frame movement, so no deltaTime is applied.
        float mouseX = Input.GetAxis("Mouse X") * sensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity;

        yRotation += mouseX;
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.rotation = Quaternion.Euler(xRotation, yRotation, 0f);
        if (orientation != null)
        {
            orientation.rotation = Quaternion.Euler(0f, yRotation, 0f);
        }
    }

    public void SetSensitivity(float value)
    {
        sensitivity = value;
    }
}
