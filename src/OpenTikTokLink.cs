/*
 * Opens a fixed profile address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenTikTokLink : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://www.tiktok.com/@examplestudio");
    }
}
