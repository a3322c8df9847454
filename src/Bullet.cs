using UnityEngine;

/// <summary>
/// Deals damage to PlayerHp on the target tag and destroys itself on the player, ground or wall
/// layers.
/// </summary>
public class Bullet : MonoBehaviour
{
    public int bulletDamage; // Урон, который наносит пуля
    public string targetTag; // Тег для проверки (например, "Player" или "Enemy")
    /// <summary>
    /// Stored but not read anywhere in this class.
    /// </summary>
    private float range;
    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position; // Сохраняем начальную позицию
    }
    public void SetRange(float bulletRange)
    {
        range = bulletRange;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Проверяем, что объект имеет суффикс Clone
        if (gameObject.name.Contains("_Clone")) // Имя содержит подстроку "_Clone"
        {
            // Name check means only bullets spawned by Gun.Fire, which appends "_Clone", act;
            // prefab instances placed otherwise are ignored.
            int colliderLayer = collision.gameObject.layer;

            // Логика для игрока
            if (collision.gameObject.CompareTag(targetTag))
            {
                PlayerHp player = collision.gameObject.GetComponent<PlayerHp>();
                if (player != null)
                {
                    player.TakeDamage(bulletDamage); // Наносим урон
                }
            }

            // Уничтожение пули при столкновении с указанными слоями
            if ((1 << colliderLayer & LayerMask.GetMask("Player", "whatIsGround", "whatIsWall")) != 0)
            {
                // Bullets that hit any other layer stay alive and keep flying.
                Destroy(gameObject);
            }
        }
    }
}
