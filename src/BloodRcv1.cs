/*
 * Turns particle collisions into blood splats: each collision event's contact point is raycast
 * against the surface to get its texture UV, which goes to the assigned BloodPainter.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodRcv1 : MonoBehaviour
{
    public BloodPainter bloodPainter;

    private void OnParticleCollision(GameObject other)
    {
        if (bloodPainter == null)
        {
            Debug.LogError("BloodPainter не назначен в инспекторе!");
            return;
        }

        ParticleSystem ps = GetComponent<ParticleSystem>();
        List<ParticleCollisionEvent> events = new List<ParticleCollisionEvent>();
        int numCollisionEvents = ps.GetCollisionEvents(other, events);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            ParticleCollisionEvent e = events[i];
            Vector3 worldPos = e.intersection;
            Vector3 normal = e.normal;

            // Используем raycast вперёд и назад от точки столкновения
            RaycastHit hit;
            // Starts 0.1 units out along the normal and casts 0.2 back, so the ray crosses the
            // contact point; textureCoord is filled only for MeshCollider hits.
            if (Physics.Raycast(worldPos + normal * 0.1f, -normal, out hit, 0.2f))
            {
                Vector2 uv = hit.textureCoord;
                Debug.Log($"Raycast попал в {hit.collider.gameObject.name}, UV: {uv}");

                // A (0,0) UV is skipped as missing.
                if (uv != Vector2.zero)
                {
                    bloodPainter.PaintBlood(uv, worldPos);
                }
                else
                {
                    Debug.LogWarning("UV = (0,0)! Проверь UV-развертку объекта!");
                }
            }
            else
            {
                Debug.LogWarning("Raycast не попал в объект!");
            }
        }
    }
}
