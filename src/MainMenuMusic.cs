using UnityEngine;

/// <summary>
/// Starts the assigned menu track on scene start and keeps it looping; logs an error and plays
/// nothing if no source is assigned.
/// </summary>
public class MainMenuMusic : MonoBehaviour
{
    public AudioSource audioSource; // Ďĺđĺňŕůčňĺ ńţäŕ ęîěďîíĺíň AudioSource

    private void Start()
    {
        if (audioSource != null)
        {
            audioSource.loop = true; // Âęëţ÷čňĺ çŕöčęëčâŕíčĺ
            audioSource.Play();      // Çŕďóńę âîńďđîčçâĺäĺíč˙ ěóçűęč
        }
        else
        {
            Debug.LogError("AudioSource не назначен в инспекторе!");
        }
    }
}
