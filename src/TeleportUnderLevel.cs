using UnityEngine;
using TMPro;
using System.Collections;

public class TeleportUnderLevel : MonoBehaviour
{
	public Transform playerContainer;   // Контейнер с игроком
	public TextMeshProUGUI textMeshPro; // Текст для сообщения игроку
	/// <summary>
	/// Editable in the Inspector, unlike the other teleports.
	/// </summary>
	public Vector3 targetPosition = new Vector3(0f, 0.192f, 0f);  // Куда возвращаем игрока
	private Coroutine hideTextCoroutine;

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && playerContainer != null)
		{
			TeleportContainer();
			ShowTemporaryText("OH, SORRY ABOUT THAT. I'LL GET YOU BACK, OKAY?", 2f);
		}
	}

	private void TeleportContainer()
	{
		playerContainer.position = targetPosition;
	}

	/// <summary>
	/// Each entry restarts the timer, so the newest message always stays its full 2 s.
	/// </summary>
	private void ShowTemporaryText(string text, float duration)
	{
		textMeshPro.text = text;
		if (hideTextCoroutine != null) StopCoroutine(hideTextCoroutine);
		hideTextCoroutine = StartCoroutine(HideTextAfterDuration(duration));
	}

	private IEnumerator HideTextAfterDuration(float duration)
	{
		yield return new WaitForSeconds(duration);
		textMeshPro.text = "";
	}
}
