/*
 * On Player entry, moves the assigned container rather than the touching collider to a fixed
 * point.
 */
using UnityEngine;

public class TeleportPlayersOnTouch : MonoBehaviour
{
	public Transform playerContainer;  // Контейнер с игроком и его дочерними объектами
	private Vector3 targetPosition = new Vector3(20.6f, 45.581f, -93.807f);  // Точка телепорта

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && playerContainer != null)
		{
			TeleportContainer();
		}
	}

	private void TeleportContainer()
	{
		// Children follow because they are positioned relative to the container.
		playerContainer.position = targetPosition;
		Debug.Log("Player container and all its children teleported to: " + targetPosition.ToString());
	}
}
