/*
 * Opens a fixed channel address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenTwitchLink : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://www.twitch.tv/example_streamer");
    }
}
