/*
 * Moves any collider staying inside this trigger to Teleport_Point on each physics step.
 */
using UnityEngine;

public class Teleport1 : MonoBehaviour
{
    public Vector3 Teleport_Point;

    void OnTriggerStay(Collider other)
    {
        other.transform.position = Teleport_Point;
    }
}
