using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Confirmation dialog that wipes all saved preferences and reloads the current scene.
/// </summary>
public class ProgressResetter : MonoBehaviour
{
    public GameObject confirmationPanel;
    public Button yesButton;
    public Button noButton;

    void Start()
    {
        // Ňňŕâčě ďŕíĺëü íĺâčäčěîé ďđč çŕďóńęĺ
        confirmationPanel.SetActive(false);

        // Íŕçíŕ÷ŕĺě îáđŕáîň÷čęč íŕćŕňčé íŕ ęíîďęč
        yesButton.onClick.AddListener(OnYesClicked);
        noButton.onClick.AddListener(OnNoClicked);
    }

    public void ShowConfirmationPanel()
    {
        confirmationPanel.SetActive(true);
    }

    public void OnYesClicked()
    {
        // Ńáđîń ďðîăđĺńńŕ ń ďîěîůüţ PlayerPrefs
        PlayerPrefs.DeleteAll();

        // Ďĺđĺçŕăđóçęŕ ňĺęóůĺé ńöĺíű
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void OnNoClicked()
    {
        // Ńęđűâŕĺě ďŕíĺëü áĺç ńáđîńŕ ďđîăđĺńńŕ
        confirmationPanel.SetActive(false);
    }
}
