/*
 * Bobs this object around its starting position along any chosen world axes using a shared sine
 * wave, and can also rock it about a pivot.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
    public Transform pivotPoint;
    public float speed = 2f;
    public float amplitude = 0.5f;
    public bool moveUpDown = false;
    public bool moveSideways = false;
    public bool moveForwardBackward = false;
    public bool swayRotation = false;
    public float swayAngle = 15f;
    public float swaySpeed = 2f;

    private Vector3 startPos;

    void Start()
    {
        if (pivotPoint == null)
        {
            Debug.LogError("Не назначена точка привязки (pivotPoint)!");
            return;
        }
        // Recorded only when a pivot is set; otherwise Update does nothing.
        startPos = transform.position;
    }

    void Update()
    {
        if (pivotPoint == null) return;

        Vector3 offset = Vector3.zero;

        if (moveUpDown)
        {
            offset.y = Mathf.Sin(Time.time * speed) * amplitude;
        }

        if (moveSideways)
        {
            offset.x = Mathf.Sin(Time.time * speed) * amplitude;
        }

        if (moveForwardBackward)
        {
            // The quarter-period shift turns this into a cosine, so with sideways motion also on,
            // the object traces a circle of radius amplitude in the XZ plane.
            offset.z = Mathf.Sin(Time.time * speed + Mathf.PI / 2) * amplitude;
        }

        // The offset is applied to the start position each frame rather than added up, so the
        // motion never drifts.
        transform.position = startPos + offset;

        if (swayRotation)
        {
            // Adjust rotation based on movement direction
            float swayZ = moveSideways ? Mathf.Sin(Time.time * swaySpeed) * swayAngle : 0f;
            float swayX = moveForwardBackward ? Mathf.Sin(Time.time * swaySpeed + Mathf.PI / 2) * swayAngle : 0f;

            // The sine values act as rates in degrees per second, so rotation builds up frame by
            // frame. RotateAround also moves the object, but the position assignment above
            // replaces that each frame.
            transform.RotateAround(pivotPoint.position, Vector3.right, swayX * Time.deltaTime);
            transform.RotateAround(pivotPoint.position, Vector3.forward, swayZ * Time.deltaTime);
        }
    }
}
