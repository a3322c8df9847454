/*
 * Plays a blood burst on request and leaves pooled decals where the burst's direction meets a
 * surface. SpawnBlood moves and aims the particle system, emits 100 particles and plays the sound.
 * It then casts a ray up to 10 units along the direction, and a hit places one to three decals
 * scaled by the force. Decals are reused oldest first: they are listed in placement order, each
 * with its lifetime coroutine kept in lifetimes. Start builds the pool, so it must run before
 * SpawnBlood.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodManager : MonoBehaviour
{
    public ParticleSystem bloodParticleSystem;
    public GameObject bloodDecalPrefab;
    public AudioSource bloodSound;
    public int maxDecals = 100;
    public float decalLifetime = 10f;
    public float spawnRadius = 0.6f;

    private Queue<GameObject> decalPool;
    private List<GameObject> activeDecals;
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

    public void SpawnBlood(Vector3 position, Vector3 direction, float force)
    {
        if (bloodParticleSystem != null)
        {
            var main = bloodParticleSystem.main;
            // Writes through the main module to the system itself, so this speed stays in effect
            // for later emissions as well.
            main.startSpeed = new ParticleSystem.MinMaxCurve(force);
            main.gravityModifier = 0.5f;
            bloodParticleSystem.transform.position = position;
            // The system's forward axis becomes the given direction, which is also the ray
            // direction below.
            bloodParticleSystem.transform.rotation = Quaternion.LookRotation(direction);
            bloodParticleSystem.Emit(100);
        }

        if (bloodSound != null)
        {
            bloodSound.Play();
        }

        // Decal placement follows this ray from the same position and direction; it does not wait
        // for the emitted particles to land.
        if (Physics.Raycast(position, direction, out RaycastHit hit, 10f))
        {
            Vector3 spawnPosition = hit.point;
            Vector3 surfaceNormal = hit.normal;
            // Force 10 gives scale 1; force 3 gives 0.3, clamped up to 0.5; force 30 gives 3,
            // clamped down to 2.
            float scaleMultiplier = Mathf.Clamp(force / 10f, 0.5f, 2f);

            SpawnBloodDecal(spawnPosition, surfaceNormal, scaleMultiplier);
        }
    }

    void SpawnBloodDecal(Vector3 position, Vector3 normal, float scaleMultiplier)
    {
        // The integer Random.Range excludes 4, so 1, 2 or 3 decals are placed per hit.
        int numDecals = Random.Range(1, 4);

        for (int i = 0; i < numDecals; i++)
        {
            Vector3 randomOffset = new Vector3(
                Random.Range(-spawnRadius, spawnRadius),
                0,
                Random.Range(-spawnRadius, spawnRadius)
            );
            Vector3 newPosition = position + randomOffset;
            Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, normal);

            GameObject decal = GetPooledDecal();
            if (decal != null)
            {
                decal.transform.position = newPosition;
                decal.transform.rotation = decalRotation;
                // Set on every placement, so a reused decal never keeps the scale of its previous
                // hit.
                decal.transform.localScale = Vector3.one * scaleMultiplier;

                activeDecals.Add(decal);
                lifetimes[decal] = StartCoroutine(RemoveDecalAfterLifetime(decal));
            }
        }
    }

    GameObject GetPooledDecal()
    {
        // Index 0 is the oldest placement. With maxDecals 100, the 101st decal takes back the
        // first and cancels its pending timer.
        if (activeDecals.Count >= maxDecals)
        {
            GameObject oldestDecal = activeDecals[0];
            activeDecals.RemoveAt(0);
            // Its old timer must not cut the decal's next use short.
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
        yield return new WaitForSeconds(decalLifetime);
        
        // Guards the pool against taking the same object twice.
        if (activeDecals.Contains(decal))
        {
            activeDecals.Remove(decal);
            ReturnToPool(decal);
        }
    }
}
