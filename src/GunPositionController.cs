/*
 * In LateUpdate, after Update has moved the camera, this object is placed at a camera-relative
 * offset and copies the camera's rotation, so it follows the view.
 */
using UnityEngine;

public class GunPositionController : MonoBehaviour
{
    public Transform cameraTransform;
    public Vector3 gunPositionOffset = new Vector3(0.5f, -0.5f, 1.0f);

    void LateUpdate()
    {
        // TransformVector turns the offset by the camera's rotation and scale, so the default
        // (0.5, -0.5, 1) lands right of, below and in front of the view.
        transform.position = cameraTransform.position + cameraTransform.TransformVector(gunPositionOffset);
        
        transform.rotation = cameraTransform.rotation;
    }
}
