/*
 * Opens a fixed profile address in the system's default handler on OpenLink.
 */
using UnityEngine;

public class OpenXLink : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("https://x.com/ExampleUser");
    }
}
