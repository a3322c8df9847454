/*
 * Opens a fixed web address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenAllLinks : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://links.example/");
    }
}
