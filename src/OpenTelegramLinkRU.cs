/*
 * Opens a fixed channel address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenTelegramLinkRU : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://t.me/ExampleChannelRu");
    }
}
