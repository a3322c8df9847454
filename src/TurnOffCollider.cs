using UnityEngine;

public class TurnOffCollider : MonoBehaviour
{
	private Collider col;

	void Start()
	{
		col = GetComponent<Collider>();
		// Отключаем коллайдер через секунду после старта
		Invoke(nameof(DisableCollider), 1f);
	}

	private void DisableCollider()
	{
		if (col != null)
		{
			col.enabled = false;
		}
	}
}
