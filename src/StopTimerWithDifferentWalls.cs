/*
 * Ends a level when a Player-tagged collider enters this trigger. It stops the timer, fills the
 * result panel with time, kills and restarts, disables player movement, frees the cursor and shows
 * the panel. Start finds the StartTimer, KillCounter, RestartCounter and PlayerMovement instances
 * once, so they must exist in the scene by then. ReturnToMainMenu and GoToNextLevel hide the panel
 * and load a scene chosen by build index, with index 1 also using the shared
 * PlayerPositionManager.playerPosition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro; // Include for TextMeshProUGUI

public class StopTimerWithDifferentWalls : MonoBehaviour
{
    public TMP_Text timerText;
    public TMP_Text killsText;
    public TMP_Text restartsText;
    public GameObject resultPanel;
    public Button mainMenuButton;
    public Button nextLevelButton;
    public GameObject wallTrigger1Prefab;
    public GameObject wallTrigger2Prefab;

    private StartTimer startTimer;
    private KillCounter killCounter;
    private RestartCounter restartCounter;
    private PlayerMovement playerMovement;

    void Start()
    {
        startTimer = FindObjectOfType<StartTimer>();
        killCounter = FindObjectOfType<KillCounter>();
        restartCounter = FindObjectOfType<RestartCounter>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        // Hidden at start so it only appears after a trigger hit.
        resultPanel.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // This object's own tag picks the level label; an object with neither wall tag ignores the
        // hit.
        if (other.CompareTag("Player"))
        {
            Debug.Log("Player entered the trigger"); // Debug print

            if (gameObject.CompareTag("WallTrigger1"))
            {
                StopAndDisplayResults("Level 1");
            }
            else if (gameObject.CompareTag("WallTrigger2"))
            {
                StopAndDisplayResults("Level 2");
            }
        }
    }

    void StopAndDisplayResults(string level)
    {
        // Every effect depends on a StartTimer having been found; without one, a hit changes
        // nothing and the panel stays hidden.
        if (startTimer != null)
        {
            this.enabled = false;  // Stop this script from updating further
            startTimer.enabled = false; // Disable the StartTimer script's updates

            float timerValue = startTimer.GetTimer();
            // Example: 125.4567 s gives minutes 2, seconds 5 and milliseconds 456, shown as
            // "2:05:456".
            int minutes = Mathf.FloorToInt(timerValue / 60F);
            int seconds = Mathf.FloorToInt(timerValue % 60F);
            int milliseconds = Mathf.FloorToInt((timerValue - Mathf.Floor(timerValue)) * 1000);

            if (timerText != null)
            {
                timerText.text = $"{level} Time: {minutes}:{seconds:00}:{milliseconds:000}";
            }

            // Each text is set only when both its label and its counter exist; otherwise it keeps
            // its previous text.
            if (killsText != null && killCounter != null)
            {
                killsText.text = "Kills: " + killCounter.GetKillCount().ToString();
            }

            if (restartsText != null && restartCounter != null)
            {
                restartsText.text = "Restarts: " + restartCounter.GetRestartCount().ToString();
            }

            if (playerMovement != null)
            {
                playerMovement.enabled = false;  // Disable player movement
            }

            // Unlocked and shown so the panel's buttons can be clicked.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            resultPanel.SetActive(true);
        }
    }

    public void ReturnToMainMenu()
    {
        resultPanel.SetActive(false);
        SceneManager.LoadScene(1); // Load Main Menu scene
    }

    public void GoToNextLevel()
    {
        resultPanel.SetActive(false);
        Scene currentScene = SceneManager.GetActiveScene();
        int currentLevelIndex = currentScene.buildIndex;

        // The next scene follows the active scene's build index, not the level string used in the
        // result text.
        switch (currentLevelIndex)
        {
            case 1: // Level 1
                // The stored spawn point picks the route out of index 1: the first value is
                // replaced by the second and loads scene 2, the second is reset to the origin and
                // loads scene 3, and any other value loads nothing.
                if (PlayerPositionManager.playerPosition == new Vector3(0.2066666f, -3.187f, 10.72721f))
                {
                    PlayerPositionManager.playerPosition = new Vector3(-2331.21f, -91.554f, -1353.49f);
                    SceneManager.LoadScene(2); // Load Level 2 scene
                }
                else if (PlayerPositionManager.playerPosition == new Vector3(-2331.21f, -91.554f, -1353.49f))
                {
                    PlayerPositionManager.playerPosition = new Vector3(0, 0, 0);
                    SceneManager.LoadScene(3); // Load Level 3 scene
                }
                break;

            case 2: // Level 2
                SceneManager.LoadScene(4);
                break;

            case 3: // Level 3
                SceneManager.LoadScene(5); // Load End Game scene
                break;

            // Index 4 loads nothing, so the panel simply closes.
            case 4:

                break;

            default:
                Debug.LogError("Level not supported.");
                break;
        }
    }


    /// <summary>
    /// Only movement is restored; the timer, panel and cursor stay as StopAndDisplayResults left
    /// them.
    /// </summary>
    public void ResumeGame()
    {
        if (playerMovement != null)
        {
            playerMovement.enabled = true;  // Re-enable the PlayerMovement script
        }
    }


}
