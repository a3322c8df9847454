using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns hits on objects that carry a BloodPainter into painted blood through UV coordinates. The
/// pooled decal object goes back to the pool straight after each paint.
/// </summary>
public class BloodDecalSpawner : MonoBehaviour
{
    public GameObject bloodDecalPrefab;
    public int maxDecals = 200;
    public int minDecalsPerCollision = 1;
    public int maxDecalsPerCollision = 3;
    public int bloodSplatsPerCollision = 1;
    public float spawnRadius;
    /// <summary>
    /// Goes up and back down within the same hit, so between calls it stays at 0.
    /// </summary>
    private int currentDecalCount = 0;

    private Queue<GameObject> decalPool;

    void Start()
    {
        decalPool = new Queue<GameObject>();

        for (int i = 0; i < maxDecals; i++)
        {
            GameObject decal = Instantiate(bloodDecalPrefab);
            decal.SetActive(false);
            decalPool.Enqueue(decal);
        }
    }

    void OnParticleCollision(GameObject other)
{
    ParticleSystem ps = GetComponent<ParticleSystem>();
    List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
    int numCollisionEvents = ps.GetCollisionEvents(other, collisionEvents);

    // Caps the total decals for this call. For example, 4 events with a maximum of 3 allows at
    // most 12.
    int maxAvailableDecals = Mathf.Min(maxDecals - currentDecalCount, numCollisionEvents * maxDecalsPerCollision);

    for (int i = 0; i < numCollisionEvents && maxAvailableDecals > 0; i++)
    {
        ParticleCollisionEvent collisionEvent = collisionEvents[i];

        Vector3 collisionPoint = collisionEvent.intersection;
        Vector3 collisionNormal = collisionEvent.normal;

        // Hits on colliders without a BloodPainter produce nothing at all.
        if (collisionEvent.colliderComponent.TryGetComponent<BloodPainter>(out BloodPainter painter))
        {
            Debug.Log($"BloodPainter найден на {collisionEvent.colliderComponent.name}");

            // Переносим точку удара чуть дальше по нормали, чтобы Raycast точно попал в поверхность
            Vector3 raycastOrigin = collisionPoint + collisionNormal * 0.1f;

            Vector2 uvCoord = Vector2.zero;

            // The ray starts 0.1 above the surface and reaches 1 unit, so it crosses the hit
            // surface. textureCoord is only filled for MeshColliders.
            if (Physics.Raycast(raycastOrigin, -collisionNormal, out RaycastHit hitInfo, 1f))
            {
                uvCoord = hitInfo.textureCoord;
                Debug.Log($"Raycast попал в {hitInfo.collider.gameObject.name}, UV: {uvCoord}, Position: {collisionPoint}");

                // Отладочный рисунок луча
                Debug.DrawRay(collisionPoint, -collisionNormal * 1f, Color.red, 2f);

                // (0,0) is taken as a failed UV lookup, so a real hit at that exact UV corner is
                // skipped.
                if (uvCoord != Vector2.zero)
                {
                    // Random.Range's int upper bound is exclusive, so +1 makes
                    // maxDecalsPerCollision reachable. The result is also limited to the remaining
                    // budget.
                    int numDecals = Mathf.Min(Random.Range(minDecalsPerCollision, maxDecalsPerCollision + 1), maxAvailableDecals);

                    for (int j = 0; j < numDecals; j++)
                    {
                        Vector3 newPosition = collisionPoint;
                        Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, collisionNormal);

                        GameObject decal = GetPooledDecal();
                        if (decal != null)
                        {
                            decal.transform.position = newPosition;
                            decal.transform.rotation = decalRotation;
                            currentDecalCount++;

                            // The same UV gets painted numDecals times, because the position does
                            // not change inside this loop.
                            painter.PaintBlood(uvCoord, newPosition);
                            ReturnToPool(decal); // 🔥 Возвращаем декаль в пул сразу
                            currentDecalCount--;
                            maxAvailableDecals--;
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("UV = (0,0)! Проверь UV-развертку!");
                }
            }
        }
    }
}



    GameObject GetPooledDecal()
    {
        if (decalPool.Count > 0)
        {
            GameObject decal = decalPool.Dequeue();
            decal.SetActive(true);
            return decal;
        }
        return null;
    }

    void ReturnToPool(GameObject decal)
    {
        // The decal was already dequeued, so the rebuild below only removes copies of it that are
        // still in the queue before it goes back at the end.
        if (decal != null)
        {
            // 🔥 Убираем декаль из очереди (у Queue нет Remove)
            Queue<GameObject> newQueue = new Queue<GameObject>();

            while (decalPool.Count > 0)
            {
                GameObject dequeuedDecal = decalPool.Dequeue();
                if (dequeuedDecal != decal) // Убираем только нужную декаль
                    newQueue.Enqueue(dequeuedDecal);
            }

            decalPool = newQueue; // Перезаписываем очередь
            decal.SetActive(false);
            decalPool.Enqueue(decal);
        }
    }
}
