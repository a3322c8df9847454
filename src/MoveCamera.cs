/*
 * Eases this object toward cameraPosition after other updates; SmoothDamp time is 1/smoothSpeed,
 * 0.1 s by default.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public Transform cameraPosition;
    public float smoothSpeed = 10f;
    private Vector3 velocity = Vector3.zero;

    private void LateUpdate()
    {
        transform.position = Vector3.SmoothDamp(transform.position, cameraPosition.position, ref velocity, 1f / smoothSpeed);
    }
}
