/*
 * Shears this UI element's local position along X by its Y at start, then rolls it to match.
 */
using UnityEngine;

public class SkewUIElement : MonoBehaviour
{
    public float skewAngle = 30.0f;
    void Start()
    {
        var rectTransform = GetComponent<RectTransform>();

        var transformMatrix = Matrix4x4.identity;
        // For the default 30 degrees, tan is about 0.577, so a localPosition of (0, 100, 0)
        // becomes about (57.7, 100, 0).
        transformMatrix.m01 = Mathf.Tan(skewAngle * Mathf.Deg2Rad);

        rectTransform.localPosition = transformMatrix.MultiplyPoint(rectTransform.localPosition);
        rectTransform.localRotation = Quaternion.LookRotation(transformMatrix.GetColumn(2), transformMatrix.GetColumn(1));
    }
}
