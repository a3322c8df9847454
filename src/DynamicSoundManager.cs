/*
 * Fades a sound in when the player comes within maxDistance of a collider tagged as wall or
 * matrix, and moves the source to the nearest point on it. Each frame, Update asks
 * CheckNearestTaggedObject for that point. It starts playback with the volume read at Start as its
 * target, or sets the target to zero when nothing is near. The volume eases toward the target, and
 * playback stops once it falls below 0.01. isPlaying records whether Play was called, so Play is
 * not called again while the sound is running.
 */
using UnityEngine;

public class DynamicSoundManager : MonoBehaviour
{
    public float maxDistance = 2f;
    public float fadeSpeed = 2f;
    public string wallTag = "Wall";
    public string matrixTag = "Matrix";
    public AudioSource audioSource;
    public Transform player;
    
    private bool isPlaying = false;
    private float targetVolume;
    private float originalVolume;
    
    void Start()
    {
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
        
        // The inspector volume becomes the fade-in level; the source then starts silent.
        originalVolume = audioSource.volume;
        audioSource.volume = 0;
        
        if (player == null)
            Debug.LogError("Player Transform is not assigned!");
    }
    
    void Update()
    {
        bool foundObject = CheckNearestTaggedObject(out Vector3 closestPoint);
        
        if (foundObject && !isPlaying)
        {
            audioSource.Play();
            isPlaying = true;
            targetVolume = originalVolume;
        }
        else if (foundObject)
        {
            // Back near a wall while the sound is still fading out: it fades in again.
            targetVolume = originalVolume;
        }
        else if (!foundObject && isPlaying)
        {
            targetVolume = 0f;
        }
        
        // Eases by a fraction of the gap each frame: with fadeSpeed 2 at 60 fps, about 3.3% of the
        // distance to the target.
        audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.deltaTime * fadeSpeed);
        
        // The eased volume only approaches zero, so playback stops once it is below this
        // threshold.
        if (audioSource.volume < 0.01f && isPlaying && targetVolume == 0f)
        {
            audioSource.Stop();
            isPlaying = false;
        }
        
        if (foundObject)
        {
            // Moves whatever object carries audioSource, which need not be this one.
            audioSource.transform.position = closestPoint;
        }
    }

    private bool CheckNearestTaggedObject(out Vector3 closestPoint)
    {
        closestPoint = Vector3.zero;
        // Collider order is not sorted by distance, so every tagged collider within range is
        // checked and the nearest point kept.
        bool found = false;
        float nearest = maxDistance;
        // Needs player set; the sphere returns every collider it touches, tagged or not.
        Collider[] hitColliders = Physics.OverlapSphere(player.position, maxDistance);
        
        foreach (Collider hit in hitColliders)
        {
            if (hit.CompareTag(wallTag) || hit.CompareTag(matrixTag))
            {
                Vector3 point = hit.ClosestPoint(player.position);
                float distance = Vector3.Distance(player.position, point);
                // Using <= lets a point exactly at maxDistance count.
                if (distance <= nearest)
                {
                    nearest = distance;
                    closestPoint = point;
                    found = true;
                }
            }
        }
        
        return found;
    }

    void OnDrawGizmosSelected()
    {
        if (player != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(player.position, maxDistance);
        }
    }
}
