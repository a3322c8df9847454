/*
 * Spawns a separate blood decal at each particle collision point on the chosen layers, each
 * destroyed after 60 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleCollisionHandler : MonoBehaviour
{
    public GameObject bloodDecalPrefab;
    public LayerMask collisionLayers;
    public int minDecals = 10;
    public int maxDecals = 30;

    private ParticleSystem particleSystem;
    private List<ParticleCollisionEvent> collisionEvents;

    void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Shift binds tighter than &, so this tests the mask bit for the hit object's layer: layer
        // 8 checks bit 256.
        if ((1 << other.layer & collisionLayers) != 0)
        {
            int collisionCount = particleSystem.GetCollisionEvents(other, collisionEvents);

            // The integer Random.Range excludes maxDecals, so with 10 and 30 this call places at
            // most 10 to 29 decals.
            int desiredDecals = Random.Range(minDecals, maxDecals);
            for (int i = 0; i < collisionCount && i < desiredDecals; i++)
            {
                Vector3 position = collisionEvents[i].intersection;
                // LookRotation turns the decal's forward axis, not its up axis, to face along the
                // surface normal.
                Quaternion rotation = Quaternion.LookRotation(collisionEvents[i].normal);
                GameObject decal = Instantiate(bloodDecalPrefab, position, rotation);
                decal.transform.localScale = new Vector3(1, 1, 1);
                Destroy(decal, 60f);
            }
        }
    }
}
