/*
 * Each frame sets an AudioSource's volume from the player's distance to a fixed point, and starts
 * or stops playback on request.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource musicSource;
    public Transform player;
    public Transform musicPoint;

    void Update()
    {
        if (musicSource != null && player != null && musicPoint != null)
        {
            float distance = Vector3.Distance(player.position, musicPoint.position);
            // Volume falls linearly to zero at the source's maxDistance: at distance 5 with
            // maxDistance 20 it is 1 - 0.25 = 0.75, and at or beyond 20 it clamps to 0.
            musicSource.volume = Mathf.Clamp01(1 - (distance / musicSource.maxDistance));
        }
    }

    public void PlayMusic()
    {
        if (musicSource != null && !musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        if (musicSource != null && musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }
}
