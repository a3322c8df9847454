using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pauses and resumes the game's audio. Time.timeScale is left to PlayerMovement and photo mode.
/// One instance is kept across scene loads; Instance creates it on first use if no scene holds one.
/// </summary>
public class PauseManager : MonoBehaviour
{
    private static PauseManager instance;

    public static PauseManager Instance
    {
        get
        {
            // Callers never check for null, so the manager is created here when none exists yet.
            if (instance == null)
            {
                GameObject pauseManagerObject = new GameObject("PauseManager");
                instance = pauseManagerObject.AddComponent<PauseManager>();
            }
            return instance;
        }
    }

    public bool IsPaused { get; private set; }

    void Awake()
    {
        // A second manager brought in by a scene removes itself; the kept one stays in charge.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Leaving through the pause menu (restart, main menu) loads a scene without ResumeGame, so
    /// every new scene starts with its audio playing, as PlayerMovement starts it unpaused.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ResumeGame();
    }

    public void PauseGame()
    {
        IsPaused = true;
        // Останавливаем все звуки, кроме источников, отмеченных как не ставящиеся на паузу
        AudioListener.pause = true;
    }

    public void ResumeGame()
    {
        IsPaused = false;
        AudioListener.pause = false;
    }

    /// <summary>
    /// A source set unpaused keeps playing while the game is paused (menu sounds).
    /// </summary>
    public void SetUnpaused(AudioSource source, bool unpaused)
    {
        if (source != null)
        {
            source.ignoreListenerPause = unpaused;
        }
    }
}
