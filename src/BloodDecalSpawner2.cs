/*
 * Places pooled blood decals around particle collision points and frees each after a fixed
 * lifetime. Start fills a queue with maxDecals inactive instances. Each collision then takes
 * decals from the queue, places and turns them, and starts a coroutine that deactivates and
 * requeues each one after decalLifetime. currentDecalCount tracks decals out of the pool and caps
 * how many one collision call may place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodDecalSpawner2 : MonoBehaviour
{
    public GameObject bloodDecalPrefab;
    public int maxDecals = 200;
    public float decalLifetime = 30.0f;
    public float spawnRadius = 0.6f;
    public int minDecalsPerCollision = 1;
    public int maxDecalsPerCollision = 3;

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

    // The budget for this call is the smaller of the free slots and the most this batch could
    // request: with 200 max, 195 out, 4 events and 3 per event, min(5, 12) = 5.
    int maxAvailableDecals = Mathf.Min(maxDecals - currentDecalCount, numCollisionEvents * maxDecalsPerCollision);

    // Once the budget reaches zero the loop stops, so later events in the same call place nothing.
    for (int i = 0; i < numCollisionEvents && maxAvailableDecals > 0; i++)
    {
        ParticleCollisionEvent collisionEvent = collisionEvents[i];

        Vector3 collisionPoint = collisionEvent.intersection;
        Vector3 collisionNormal = collisionEvent.normal;

        // The per-event count (1 to maxDecalsPerCollision, upper bound made inclusive by + 1) is
        // cut to what is left of the budget.
        int numDecals = Mathf.Min(Random.Range(minDecalsPerCollision, maxDecalsPerCollision + 1), maxAvailableDecals);

        for (int j = 0; j < numDecals; j++)
        {
            Vector3 randomOffset = new Vector3(
                Random.Range(-spawnRadius, spawnRadius),
                0,
                Random.Range(-spawnRadius, spawnRadius)
            );
            Vector3 newPosition = collisionPoint + randomOffset;
            Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, collisionNormal);

            GameObject decal = GetPooledDecal();
            // An empty queue yields null; then nothing is placed and the budget is left as it was.
            if (decal != null)
            {
                decal.transform.position = newPosition;
                decal.transform.rotation = decalRotation;
                currentDecalCount++; // Увеличиваем количество

                // Decals here leave the pool only through this method and return only through this
                // coroutine, so each placed decal is requeued once, when its timer ends.
                StartCoroutine(RemoveDecalAfterLifetime(decal));
                maxAvailableDecals--; // Уменьшаем доступное число декалей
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
        decal.SetActive(false);
        decalPool.Enqueue(decal);
    }

    IEnumerator RemoveDecalAfterLifetime(GameObject decal)
    {
        yield return new WaitForSeconds(decalLifetime);
        ReturnToPool(decal);
        // Balances the increment made when the decal was placed, freeing its slot in the budget.
        currentDecalCount--;
    }
}
