/*
 * Switches between the main menu and SampleScene. It first requests an asynchronous unload of the
 * other scene, then loads the target in Single mode, which replaces every loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public void LoadMainMenu()
    {
        // Âŕřĺ ńóůĺńňâóţůĺĺ ęîä âűăđóçęč ńöĺíű
        SceneManager.UnloadSceneAsync("SampleScene");
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    public void LoadSampleScene()
    {
        // Âŕřĺ ęîä çŕăđóçęč ńöĺíű
        SceneManager.UnloadSceneAsync("MainMenu");
        SceneManager.LoadScene("SampleScene", LoadSceneMode.Single);
    }
}
