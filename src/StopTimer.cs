using UnityEngine;
using TMPro;

public class StopTimer : MonoBehaviour
{
	public TMP_Text timerText;      // Текст, в который выводится итоговое время
	private StartTimer startTimer;  // Таймер, запущенный на старте уровня

	void Start()
	{
		startTimer = FindObjectOfType<StartTimer>();
	}

	// Остановка таймера при входе игрока в триггер
	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player") || startTimer == null)
			return;

		// Both components are disabled, so the clock stops and this trigger's text is written
		// once.
		enabled = false;
		startTimer.enabled = false;

		float finalTime = startTimer.GetTimer();
		int minutes = Mathf.FloorToInt(finalTime / 60f);
		int seconds = Mathf.FloorToInt(finalTime % 60f);
		int milliseconds = Mathf.FloorToInt((finalTime - Mathf.Floor(finalTime)) * 1000f);

		timerText.text = $"{minutes}:{seconds:00}:{milliseconds:000}";
	}
}
