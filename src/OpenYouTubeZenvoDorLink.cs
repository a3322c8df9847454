/*
 * Opens a fixed channel address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenYouTubeZenvoDorLink : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://youtube.com/@examplechannel");
    }
}
