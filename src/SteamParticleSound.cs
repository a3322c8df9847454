/*
 * Plays a looping, fully 3D steam sound from this object's AudioSource, taking the particle system
 * and audio source from the same object when they are not assigned in the Inspector.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SteamParticleSound : MonoBehaviour
{
	[Header("Particle System")]
	public ParticleSystem steamParticles;

	[Header("Audio Settings")]
	public AudioSource audioSource;
	public AudioClip steamSound;

	void Start()
	{
		// Берём компоненты с этого же объекта, если они не назначены
		if (steamParticles == null)
		{
			steamParticles = GetComponent<ParticleSystem>();
		}

		if (audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
		}

		// Without a source or clip, setup stops here.
		if (audioSource == null || steamSound == null)
		{
			Debug.LogError("Particle System или AudioSource не назначены!");
			return;
		}

		// Зацикленный 3D-звук пара
		audioSource.clip = steamSound;
		audioSource.loop = true;
		audioSource.playOnAwake = true;
		audioSource.spatialBlend = 1f;
		audioSource.Play();
	}
}
