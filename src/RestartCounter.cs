using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts how many times the current level was restarted. Restarts reload the same scene, so one
/// counter is kept across loads: a reload of the same build index adds one, entering any other
/// scene starts again from 0.
/// </summary>
public class RestartCounter : MonoBehaviour
{
    private static RestartCounter instance;

    private int restartCount = 0;
    /// <summary>
    /// The loaded level being counted; a reload is a new Scene with the same build index.
    /// </summary>
    private Scene levelScene;

    void Awake()
    {
        // The reloaded level brings its own counter; it removes itself so the kept one neither
        // resets nor counts twice.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        // Read before DontDestroyOnLoad moves the object out of the level's scene.
        levelScene = gameObject.scene;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The load that brought this counter in is not a restart.
        if (scene == levelScene)
        {
            return;
        }

        if (scene.buildIndex == levelScene.buildIndex)
        {
            restartCount++;
        }
        else
        {
            restartCount = 0;
        }
        levelScene = scene;
    }

    /// <summary>
    /// Reads the kept counter, so a reference wired to the reloaded scene's own copy still gets the
    /// right value.
    /// </summary>
    public int GetRestartCount()
    {
        return instance != null ? instance.restartCount : restartCount;
    }
}
