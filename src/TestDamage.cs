using UnityEngine;

public class TestDamage : MonoBehaviour
{
	public EnemyHealth2 enemyHealth;
	public int damageAmount = 10;

	void Update()
	{
		// Тестовый урон врагу по клавише L
		if (Input.GetKeyDown(KeyCode.L))
		{
			// The hit point passed is the enemy's own position.
			enemyHealth.TakeDamage(damageAmount, enemyHealth.transform.position);
		}
	}
}
