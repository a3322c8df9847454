/*
 * Runs an arena encounter that starts from a trigger. The first Player-tagged collider to enter
 * spawns wave 0 and raises the walls. From then on, Update checks every frame whether the current
 * wave is cleared, then either starts the next wave or, after the last one, lowers the walls.
 * Waves are spawned by a coroutine that enables and places existing enemy objects one every 0.2
 * seconds. The clear check reads health fields on several enemy component types and credits each
 * defeated enemy once, both locally and in the scene's KillCounter. It can lower the walls early
 * once enough kills are recorded, and on the final wave it starts a short slow-motion dip of
 * Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyActivator : MonoBehaviour
{
    [System.Serializable]
    public class EnemyWave
    {
        public GameObject[] enemies;
        public Transform[] spawnPoints;
    }

    [System.Serializable]
    public class WallSetup
    {
        public GameObject wall;
        public Transform[] effectSpawnPoints;
    }

    /// <summary>
    /// Waves are played in order; the index moves on only when every active enemy of the current
    /// wave has no health left.
    /// </summary>
    public EnemyWave[] enemyWaves;
    public ParticleSystem spawnEffect;
    public ParticleSystem wallEffect;
    public WallSetup[] walls;
    public GameObject objectToDeactivate;

    private int currentWaveIndex = 0;
    /// <summary>
    /// Set once, so re-entering the trigger never restarts the encounter; it also gates the polling
    /// in Update.
    /// </summary>
    private bool hasActivated = false;
    /// <summary>
    /// Holds enemies already credited, so a defeated enemy that stays active across frames is
    /// counted only once.
    /// </summary>
    private HashSet<GameObject> countedEnemies = new HashSet<GameObject>();
    /// <summary>
    /// Kills needed before the clear check lowers the walls; with the default of 0, the first check
    /// after activation already meets it.
    /// </summary>
    public int requiredKillsForWalls = 0;
    private int currentKills = 0;
    /// <summary>
    /// Makes sure the final-wave slow motion starts at most once.
    /// </summary>
    private bool isTimeSlowed = false;
    /// <summary>
    /// Wall effects spawned by ActivateWalls, kept here so DeactivateWalls can destroy them.
    /// </summary>
    private List<ParticleSystem> activeEffects = new List<ParticleSystem>();

    void OnTriggerEnter(Collider other)
    {
        if (!hasActivated && other.CompareTag("Player"))
        {
            hasActivated = true;
            ActivateWave(currentWaveIndex);
            ActivateWalls();
        }
    }

    void Update()
    {
        // The clear check also counts kills and may lower walls, so it runs every frame once
        // activated, not only when a wave ends.
        if (hasActivated && AreAllEnemiesDefeated())
        {
            // With 3 waves, indexes 0 and 1 move to the next wave; at index 2 the walls are
            // lowered instead, and this repeats each frame while the last wave stays cleared.
            if (currentWaveIndex < enemyWaves.Length - 1)
            {
                currentWaveIndex++;
                ActivateWave(currentWaveIndex);
            }
            else
            {
                DeactivateWalls();
            }

            // Hidden whenever a wave counts as cleared, not only the last one.
            if (objectToDeactivate != null)
            {
                objectToDeactivate.SetActive(false);
            }
        }
    }

    void ActivateWave(int waveIndex)
    {
        StartCoroutine(SpawnEnemiesWithDelay(waveIndex));
    }

    /// <summary>
    /// Enemies are existing scene objects that get enabled and moved into place, not new instances.
    /// </summary>
    IEnumerator SpawnEnemiesWithDelay(int waveIndex)
    {
        EnemyWave wave = enemyWaves[waveIndex];
        for (int i = 0; i < wave.enemies.Length; i++)
        {
            GameObject enemy = wave.enemies[i];
            // Spawn points are reused in a cycle: 5 enemies over 2 points land at points 0, 1, 0,
            // 1, 0. An empty spawnPoints array makes the modulo throw.
            Transform spawnPoint = wave.spawnPoints[i % wave.spawnPoints.Length];

            // Активируем врага и устанавливаем его позицию
            enemy.SetActive(true);
            enemy.transform.position = spawnPoint.position;
            enemy.transform.rotation = spawnPoint.rotation;

            // Спавним эффект, если таковой имеется
            if (spawnEffect != null)
            {
                var effect = Instantiate(spawnEffect, spawnPoint.position, spawnPoint.rotation);
                // The effect copy removes itself half a second after its main duration ends.
                Destroy(effect.gameObject, effect.main.duration + 0.5f);
            }

            // Задержка между спавнами каждого врага (можно изменить при необходимости)
            yield return new WaitForSeconds(0.2f);
        }
    }

    void ActivateWalls()
    {
        // Each wall is shown with its collider on, and a wallEffect copy is left at every effect
        // point until the walls drop.
        foreach (var wallSetup in walls)
        {
            // Активируем стену
            wallSetup.wall.SetActive(true);

            // Включаем коллайдер стены, если не null
            Collider wallCollider = wallSetup.wall.GetComponent<Collider>();
            if (wallCollider != null)
            {
                wallCollider.enabled = true;
            }

            // Спавн эффектов у стен
            foreach (var spawnPoint in wallSetup.effectSpawnPoints)
            {
                if (wallEffect != null)
                {
                    var effect = Instantiate(wallEffect, spawnPoint.position, spawnPoint.rotation);
                    effect.transform.position = spawnPoint.position;
                    effect.transform.rotation = spawnPoint.rotation;
                    activeEffects.Add(effect);  // Сохраняем эффект для последующего удаления
                }
            }
        }
    }

    void DeactivateWalls()
    {
        foreach (var wallSetup in walls)
        {
            // Деактивируем стену
            wallSetup.wall.SetActive(false);

            // Выключаем коллайдер стены, если не null
            Collider wallCollider = wallSetup.wall.GetComponent<Collider>();
            if (wallCollider != null)
            {
                wallCollider.enabled = false;
            }
        }

        // Удаляем все активные эффекты
        foreach (var effect in activeEffects)
        {
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
        }
        // Cleared so that later calls start with an empty list.
        activeEffects.Clear();
    }

    bool AreAllEnemiesDefeated()
    {
        var wave = enemyWaves[currentWaveIndex];
        // May be null; the null-conditional call below then skips the on-screen count.
        KillCounter killCounter = FindObjectOfType<KillCounter>();

        bool allDefeated = true;

        foreach (GameObject enemy in wave.enemies)
        {
            // Null or inactive enemies, including ones the spawn coroutine has not reached yet,
            // neither hold the wave open nor count as kills.
            if (enemy != null && enemy.activeSelf)
            {
                Fantom2 fantomScript = enemy.GetComponent<Fantom2>();
                Cowboy cowboyScript = enemy.GetComponent<Cowboy>();
                SandHangMan sandHangManScript = enemy.GetComponent<SandHangMan>();
                CowboyMiniBoss cowboyMiniBossScript = enemy.GetComponent<CowboyMiniBoss>();
                Skeleton skeletonScript = enemy.GetComponent<Skeleton>();
                Sectarian sectarianScript = enemy.GetComponent<Sectarian>();
                FlyingFantom flyingFantomScript = enemy.GetComponent<FlyingFantom>();
                SectarianV2 sectarianV2Script = enemy.GetComponent<SectarianV2>();

                // An enemy counts as alive if any attached listed component reports health above
                // zero; an active enemy with none of these components counts as defeated.
                if ((fantomScript != null && fantomScript.currentHealthFantom > 0) ||
                    (cowboyScript != null && cowboyScript.currentHealthCowboy > 0) ||
                    (sandHangManScript != null && sandHangManScript.currentHealthSandHangMan > 0) ||
                    (cowboyMiniBossScript != null && cowboyMiniBossScript.currentHealthCowboyMiniBoss > 0) ||
                    (skeletonScript != null && skeletonScript.currentHealthSkeleton > 0) ||
                    (sectarianScript != null && sectarianScript.currentHealthSectarian > 0) ||
                    (flyingFantomScript != null && flyingFantomScript.currentHealth > 0) ||
                    (sectarianV2Script != null && sectarianV2Script.currentHealthSectarianv2 > 0))
                {
                    allDefeated = false;
                    continue;
                }

                // The first time an enemy is seen as defeated, it is added to both the local tally
                // and the display.
                if (!countedEnemies.Contains(enemy))
                {
                    currentKills++;
                    countedEnemies.Add(enemy);
                    killCounter?.IncrementKillCount(enemy);
                }
            }
        }

        // Checked on every call, so walls can drop before the final wave is cleared once enough
        // kills are recorded.
        if (currentKills >= requiredKillsForWalls)
        {
            DeactivateWalls();
        }

        // Only the last wave triggers slow motion, and the flag keeps later frames from starting
        // it again.
        if (allDefeated && currentWaveIndex == enemyWaves.Length - 1 && !isTimeSlowed)
        {
            StartCoroutine(SlowDownTime(0.2f, 0.2f));
            isTimeSlowed = true;
        }

        return allDefeated;
    }

    /// <summary>
    /// Eases timeScale from its current value to targetTimeScale over duration real seconds, holds
    /// for 0.1 real seconds, then eases back. Unscaled time keeps both ramps at real length while
    /// the game is slowed. With a start of 1 and arguments 0.2, 0.2, the scale at 0.1 seconds is
    /// Lerp(1, 0.2, 0.5) = 0.6.
    /// </summary>
    IEnumerator SlowDownTime(float targetTimeScale, float duration)
    {
        float originalTimeScale = Time.timeScale;
        float timeElapsed = 0f;

        while (timeElapsed < duration)
        {
            Time.timeScale = Mathf.Lerp(originalTimeScale, targetTimeScale, timeElapsed / duration);
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the loop ends before the interpolation factor reaches
        // 1.
        Time.timeScale = targetTimeScale;
        yield return new WaitForSecondsRealtime(0.1f);

        timeElapsed = 0f;

        float slowTimeScale = Time.timeScale;

        while (timeElapsed < duration)
        {
            Time.timeScale = Mathf.Lerp(slowTimeScale, originalTimeScale, timeElapsed / duration);
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        Time.timeScale = originalTimeScale;
    }
}
