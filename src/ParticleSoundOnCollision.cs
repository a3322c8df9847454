using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(AudioSource))]
public class ParticleSoundOnCollision : MonoBehaviour
{
    public Transform player; // Ссылка на игрока
    public AudioClip theSoundOfADrop;
    public float maxDistance = 50.0f; // Максимальная дистанция для звука
    public float soundCooldown = 0.1f; // Время между проигрываниями звука

    private AudioSource audioSource;
    private float lastSoundTime = 0f; // Время последнего проигрывания

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.spatialBlend = 1.0f; // 3D-звук
    }
    /// <summary>
    /// Called only when the collision module sends collision messages. The cooldown is shared by
    /// every particle of this system.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (theSoundOfADrop == null || player == null) return;

        // Проверяем задержку, чтобы звук не наслаивался
        if (Time.time - lastSoundTime < soundCooldown) return;

        // Measured from the emitter, not from the hit point.
        float distance = Vector3.Distance(player.position, transform.position);

        // Если игрок в пределах слышимости
        if (distance <= maxDistance)
        {
            // Linear falloff: with maxDistance 50, a player 25 units away hears 0.5. The 3D
            // AudioSource attenuates further on top of this.
            float volume = Mathf.Clamp01(1f - (distance / maxDistance));
            audioSource.PlayOneShot(theSoundOfADrop, volume);
            lastSoundTime = Time.time; // Обновляем время последнего звука
        }
    }
}
