/*
 * Loads the scene named in sampleSceneName, "SampleScene" unless changed, on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public string sampleSceneName = "SampleScene";

    public void LoadSampleScene()
    {
        SceneManager.LoadScene(sampleSceneName);
    }
}
