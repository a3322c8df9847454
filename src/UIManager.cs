/*
 * Shows the canvas for the active scene at start, chosen by the scene name; in other scenes both
 * canvases keep their state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public GameObject mainMenuCanvas; 
    public GameObject sampleSceneCanvas;

    void Start()
    {
        Scene currentScene = SceneManager.GetActiveScene();

        if (currentScene.name == "MainMenu")
        {
            ShowMainMenuUI();
        }
        else if (currentScene.name == "SampleScene")
        {
            ShowSampleSceneUI();
        }
    }

    /// <summary>
    /// Each Show method turns one canvas on and the other off, so after a call exactly one is
    /// active.
    /// </summary>
    public void ShowMainMenuUI()
    {
        mainMenuCanvas.SetActive(true);
        sampleSceneCanvas.SetActive(false);
    }

    public void ShowSampleSceneUI()
    {
        mainMenuCanvas.SetActive(false);
        sampleSceneCanvas.SetActive(true);
    }
}
