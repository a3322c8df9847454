using UnityEngine;

/// <summary>
/// Spawns one enemy at every spawn point each time the player enters, with no limit on repeats.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public GameObject enemyPrefab; // Префаб врага
    public Transform[] spawnPoints; // Точки спауна

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) // Проверяем, что столкнулся игрок
        {
            // Спавним врагов в точках спауна
            foreach (Transform spawnPoint in spawnPoints)
            {
                Instantiate(enemyPrefab, spawnPoint.position, spawnPoint.rotation);
            }
        }
    }
}
