/*
 * Component that only holds a damage amount for a spawned object.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float damage;
}
