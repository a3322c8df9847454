/*
 * Marks a point in the Scene view with a green sphere.
 */
using UnityEngine;

public class PathNode : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.3f);
    }
}
