using UnityEngine;

public class SmoothMusicTrigger : MonoBehaviour
{
	public AudioClip musicClip;      // Музыкальный клип
	public float fadeDuration = 2f;  // Длительность нарастания громкости
	public float targetVolume = 1f;  // Максимальная громкость

	private AudioSource musicSource; // Источник для воспроизведения музыки
	private bool isFadingIn = false; // Флаг, чтобы избежать многократных вызовов нарастания

	/// <summary>
	/// The AudioSource is created at runtime, so the object needs none in the scene.
	/// </summary>
	void Start()
	{
		// Добавляем AudioSource к текущему объекту
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.clip = musicClip;
		musicSource.loop = true;        // Цикличное воспроизведение
		musicSource.playOnAwake = false; // Не запускать сразу
		musicSource.volume = 0f;        // Начальная громкость — 0
	}

	/// <summary>
	/// A second entry during a fade is ignored; after the fade ends, re-entry fades again from the
	/// current volume, which is already targetVolume.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		// Проверяем, что объект — игрок и нарастание громкости ещё не идёт
		if (other.CompareTag("Player") && !isFadingIn)
		{
			StartCoroutine(FadeInMusic());
		}
	}

	System.Collections.IEnumerator FadeInMusic()
	{
		isFadingIn = true; // Устанавливаем флаг, чтобы не запускать повторно

		// Запускаем музыку, если она не проигрывается
		if (!musicSource.isPlaying)
		{
			musicSource.Play();
		}

		// Увеличиваем громкость до целевого значения
		float startVolume = musicSource.volume;
		// t starts at 0 and the last frame stays below fadeDuration, so the volume is set to the
		// target after the loop.
		for (float t = 0; t < fadeDuration; t += Time.deltaTime)
		{
			musicSource.volume = Mathf.Lerp(startVolume, targetVolume, t / fadeDuration);
			yield return null;
		}

		// Гарантируем, что громкость установлена на максимум
		musicSource.volume = targetVolume;
		isFadingIn = false; // Сбрасываем флаг
	}
}
