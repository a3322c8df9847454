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
	/// Each entry starts its own timer; an earlier timer can clear a newer message before its 2 s
	/// end.
	/// </summary>
	private void ShowTemporaryText(string text, float duration)
	{
		textMeshPro.text = text;
		StartCoroutine(HideTextAfterDuration(duration));
	}

	private IEnumerator HideTextAfterDuration(float duration)
	{
		yield return new WaitForSeconds(duration);
		textMeshPro.text = "";
	}
}
