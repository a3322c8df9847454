using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientSoundWithDistance : MonoBehaviour
{
    /// <summary>
    /// If left unassigned, Update returns early and the volume stays at whatever the AudioSource
    /// had.
    /// </summary>
    public Transform player; // Ссылка на игрока
    public float minVolume; // Минимальная громкость (фоновая подгрузка)
    public float maxDistance = 5f; // Дистанция, на которой громкость падает до minVolume
    public float maxVolume = 1f; // Максимальная громкость (1 = 100%)
    
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.playOnAwake = true; // Гарантирует запуск при старте сцены
        
        if (!audioSource.isPlaying)
        {
            audioSource.Play(); // Включаем звук, если он не был воспроизведён
        }
    }

    void Update()
    {
        if (player == null) return;
        
        float distance = Vector3.Distance(transform.position, player.position);
        // Linear falloff: with maxDistance 5, a distance of 2 gives a factor of 0.6, and 5 or more
        // gives 0. A maxDistance of zero divides by zero.
        float volumeFactor = Mathf.Clamp01(1f - (distance / maxDistance));
        // With minVolume 0.2 and maxVolume 1, a factor of 0.6 gives a volume of 0.68. The player
        // never hears less than minVolume, however far away.
        float targetVolume = Mathf.Lerp(minVolume, maxVolume, volumeFactor);
        
        audioSource.volume = targetVolume; // Просто меняем громкость без перезапуска звука
    }
}
