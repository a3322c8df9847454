using UnityEngine;
using TMPro;

public class StartTimer : MonoBehaviour
{
	public TMP_Text timerText;  // Text для отображения времени
	private float timer;         // Текущее время
	private bool isTimerRunning = false;  // Состояние таймера

	/// <summary>
	/// The text starts as the same m:ss:mmm format used while running.
	/// </summary>
	void Start()
	{
		timer = 0f;  // Инициализация таймера
		timerText.text = "0:00:000";  // Начальный текст таймера
	}

	void Update()
	{
		if (isTimerRunning)
		{
			timer += Time.deltaTime;  // Увеличиваем время таймера

			// Рассчитываем минуты, секунды и миллисекунды
			int minutes = Mathf.FloorToInt(timer / 60);  // Получаем минуты
			// For timer 75.25: minutes 1, seconds 15, milliseconds 250, showing "1:15:250".
			int seconds = Mathf.FloorToInt(timer % 60);  // Получаем секунды
			int milliseconds = Mathf.FloorToInt(timer % 1 * 1000);  // Получаем миллисекунды

			// Обновляем текст
			timerText.text = $"{minutes}:{seconds:00}:{milliseconds:000}";
		}
	}

	// Метод для получения текущего времени таймера
	public float GetTimer()
	{
		return timer;
	}

	// Запуск таймера при входе в триггер
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			isTimerRunning = true;  // Запуск таймера
		}
	}
}
