using UnityEngine;

public class SoundTrigger : MonoBehaviour
{
	/// <summary>
	/// Per zone, so each loaded zone mutes audio on its first entry by any collider, again after a
	/// scene reload.
	/// </summary>
	private bool soundDisabled = false;  // Флаг для отслеживания состояния звуков

	void Update()
	{
		// Выводим в консоль имя текущего объекта, на котором висит SoundTrigger
		Debug.Log("SoundTrigger находится на объекте: " + gameObject.name);
	}

	// Метод, который вызывается, когда коллайдер пересекается с другим объектом
	void OnTriggerEnter(Collider other)
	{
		// Если звуки уже были отключены, выходим из метода
		if (soundDisabled) return;

		soundDisabled = true;  // Устанавливаем флаг, что звуки отключены

		// Проходим по всем объектам на сцене
		foreach (AudioSource audioSource in GameObject.FindObjectsOfType<AudioSource>())
		{
			audioSource.Stop();   // Останавливаем воспроизведение звука
			audioSource.mute = true;  // Отключаем все звуки (mute = true)
		}

		Debug.Log("the sounds was muted");
	}
}
