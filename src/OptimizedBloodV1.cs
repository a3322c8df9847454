/*
 * Reuses a fixed pool of blood decal objects. Start creates poolSize inactive copies, and each
 * spawn takes the oldest idle copy, places it on a surface and returns it to the pool 30 seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptimizedBloodV1 : MonoBehaviour
{
    public GameObject bloodDecalPrefab;  // Префаб кровяного пятна
    public int poolSize = 100;  // Начальный размер пула
    private Queue<GameObject> decalPool = new Queue<GameObject>(); // Пул пула декалей

    void Start()
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject decal = Instantiate(bloodDecalPrefab);
            decal.SetActive(false);  // Отключаем неиспользуемые объекты
            decalPool.Enqueue(decal);
        }
    }

    public void SpawnBloodDecal(Vector3 position, Vector3 normal)
    {
        if (decalPool.Count == 0)
        {
            Debug.LogWarning("Пул декалей пуст! Увеличь poolSize.");
            // No decal appears while every pooled copy is in use.
            return;
        }

        GameObject decal = decalPool.Dequeue();
        decal.SetActive(true);
        decal.transform.position = position + normal * 0.02f; // Немного отступаем от поверхности
        // Its forward axis faces into the surface, opposite the normal.
        decal.transform.rotation = Quaternion.LookRotation(-normal);

        StartCoroutine(DisableDecal(decal, 30f)); // Пятно исчезает обратно в пул через 30 сек
    }

    IEnumerator DisableDecal(GameObject decal, float delay)
    {
        yield return new WaitForSeconds(delay);
        decal.SetActive(false);
        // Reset before re-queuing so the next spawn starts from a neutral transform.
        decal.transform.position = Vector3.zero;  // Сброс позиции
        decal.transform.rotation = Quaternion.identity;  // Сброс поворота
        decalPool.Enqueue(decal);
    }
}
