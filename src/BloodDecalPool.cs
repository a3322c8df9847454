/*
 * Keeps poolSize decal copies, created inactive in Start, in a queue. GetDecal reactivates and
 * places the oldest one. ReturnDecal hides a decal and queues it again. When the queue is empty,
 * GetDecal creates a fresh copy that can later be returned too, so the pool may grow past
 * poolSize.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodDecalPool : MonoBehaviour
{
    public GameObject bloodDecalPrefab;
    public int poolSize = 100;

    private Queue<GameObject> decalPool = new Queue<GameObject>();

    void Start()
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject decal = Instantiate(bloodDecalPrefab);
            decal.SetActive(false);
            decalPool.Enqueue(decal);
        }
    }

    public GameObject GetDecal(Vector3 position, Quaternion rotation)
    {
        if (decalPool.Count > 0)
        {
            GameObject decal = decalPool.Dequeue();
            decal.SetActive(true);
            decal.transform.position = position;
            decal.transform.rotation = rotation;
            return decal;
        }
        else
        {
            // Если пул пуст, создаем новый экземпляр.
            return Instantiate(bloodDecalPrefab, position, rotation);
        }
    }

    /// <summary>
    /// Nothing checks for duplicates, so returning the same decal twice queues it twice.
    /// </summary>
    public void ReturnDecal(GameObject decal)
    {
        decal.SetActive(false);
        decalPool.Enqueue(decal);
    }
}
