/*
 * Keeps a fixed pool of blood decal objects and places them where the attached particle system's
 * particles hit colliders. Start instantiates maxDecals inactive copies up front, so it must run
 * before any collision. Each collision event gets a random number of decals scattered around the
 * hit point and turned to the surface normal. Active decals are listed oldest first, and each has
 * a lifetime coroutine kept in lifetimes. That coroutine either returns the decal after
 * decalLifetime or is stopped when the cap forces the decal to be reused early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodDecalManager : MonoBehaviour
{
    public GameObject bloodDecalPrefab;
    public int maxDecals = 200;
    public float decalLifetime = 30.0f;
    public float spawnRadius = 0.6f;
    public int minDecalsPerCollision = 1;
    public int maxDecalsPerCollision = 3;

    private Queue<GameObject> decalPool;
    private List<GameObject> activeDecals;
    /// <summary>
    /// Keyed by decal object; a reused decal's entry is overwritten by its new timer, so there is
    /// at most one entry per pooled object.
    /// </summary>
    private Dictionary<GameObject, Coroutine> lifetimes = new Dictionary<GameObject, Coroutine>();

    void Start()
    {
        decalPool = new Queue<GameObject>();
        activeDecals = new List<GameObject>();

        // Предварительно создаем пул декалок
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

        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 collisionPoint = collisionEvents[i].intersection;
            Vector3 collisionNormal = collisionEvents[i].normal;

            // The integer Random.Range excludes its upper bound, hence the + 1: with the defaults
            // 1 and 3 this yields 1, 2 or 3 decals per event.
            int numDecals = Random.Range(minDecalsPerCollision, maxDecalsPerCollision + 1);

            for (int j = 0; j < numDecals; j++)
            {
                // The scatter is in world x and z whatever the normal; with spawnRadius 0.6 each
                // of those coordinates moves by up to ±0.6.
                Vector3 randomOffset = new Vector3(
                    Random.Range(-spawnRadius, spawnRadius),
                    0,
                    Random.Range(-spawnRadius, spawnRadius)
                );
                Vector3 newPosition = collisionPoint + randomOffset;

                // Maps the prefab's up axis onto the surface normal, so the decal lies along the
                // hit face.
                Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, collisionNormal);

                // Достаем объект из пула
                GameObject decal = GetPooledDecal();
                if (decal != null)
                {
                    decal.transform.position = newPosition;
                    decal.transform.rotation = decalRotation;

                    activeDecals.Add(decal);
                    // Each decal gets its own timer. A decal that is recycled early has its timer
                    // stopped, so it cannot cut the decal's next use short.
                    lifetimes[decal] = StartCoroutine(RemoveDecalAfterLifetime(decal));
                }
            }
        }
    }

    GameObject GetPooledDecal()
    {
        // Add appends, so index 0 is the oldest. When the cap is reached, its timer is stopped and
        // it is requeued before the dequeue below. With all 200 out, the 201st placement takes
        // back the first decal.
        if (activeDecals.Count >= maxDecals)
        {
            // Переиспользуем самый старый объект
            GameObject oldestDecal = activeDecals[0];
            activeDecals.RemoveAt(0);
            StopCoroutine(lifetimes[oldestDecal]);
            ReturnToPool(oldestDecal);
        }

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
        decal.SetActive(false);
        decalPool.Enqueue(decal);
    }

    IEnumerator RemoveDecalAfterLifetime(GameObject decal)
    {
        // WaitForSeconds runs on scaled game time, so the lifetime stretches when Time.timeScale
        // is lowered.
        yield return new WaitForSeconds(decalLifetime);
        
        // Guards the pool against taking the same decal twice.
        if (activeDecals.Contains(decal))
        {
            activeDecals.Remove(decal);
            ReturnToPool(decal);
        }
    }
}
