/*
 * Moves a Player-tagged collider's transform, with its children, to a fixed world point when it
 * enters this trigger.
 */
using UnityEngine;

public class TeleportOnTouch : MonoBehaviour
{
	private Vector3 targetPosition = new Vector3(-2318.493f, -5.916f, -1335.8f);  // Точка телепорта

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			other.transform.position = targetPosition;
			Debug.Log("Player and all its children teleported to: " + targetPosition.ToString());
		}
	}
}
