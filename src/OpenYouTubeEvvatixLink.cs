/*
 * Opens a fixed channel address in the system's default handler on Openlink.
 */
using UnityEngine;

public class OpenYouTubeEvvatixLink : MonoBehaviour
{
    public void Openlink()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }
}
