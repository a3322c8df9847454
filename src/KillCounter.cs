/*
 * Counts distinct enemy objects reported as killed and shows the total in a TMP text field.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class KillCounter : MonoBehaviour
{
    public TMP_Text killCountText;
    private int killCount = 0;

    void Start()
    {
        UpdateKillCountText();
    }

    public void IncrementKillCount(GameObject enemy)
    {
        // Repeat reports for the same object are ignored, so each object adds to the total only
        // once.
        if (!killedEnemies.Contains(enemy))
        {
            killedEnemies.Add(enemy);
            killCount++;
            UpdateKillCountText();
            Debug.Log("Kill count updated: " + killCount);
        }
    }

    private void UpdateKillCountText()
    {
        // Needs killCountText assigned; Start fills it before any kill is reported.
        killCountText.text = killCount.ToString();
    }

    public int GetKillCount()
    {
        return killCount;
    }

    private HashSet<GameObject> killedEnemies = new HashSet<GameObject>();
}
