/*
 * Replaces the loaded scenes with SampleScene whenever LoadSampleScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneOnClick : MonoBehaviour
{
    public void LoadSampleScene()
    {
        SceneManager.LoadScene("SampleScene");
    }
}
