/*
 * Opens a prefilled email draft in the default mail client on OpenLink.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenContact1 : MonoBehaviour
{
    public void OpenLink()
    {
        Application.OpenURL("mailto:contact@mail.example?subject=Hi!&body=Your%20game%20is%20so%20cool!");
    }


}
