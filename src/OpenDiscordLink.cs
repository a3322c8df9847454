/*
 * Opens a fixed invite address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenDiscordLink : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://discord.gg/EXAMPLE_INVITE");
    }
}
