using UnityEngine;

/// <summary>
/// Spawns a bullet toward a target and passes damage, range and target tag to it.
/// </summary>
public class Gun : MonoBehaviour
{
    public GameObject bulletPrefab; // Префаб основной пули
    public Transform bulletSpawnPoint; // Точка спавна пули

    public int bulletDamage = 30; // Урон пули
    public float bulletSpeed = 20f; // Скорость пули
    public float bulletRange = 60f; // Дальность пули

    // Ссылка на ковбоя-владельца (а для ковбоя-босса задайте тип соответственно)
    public Cowboy owner; 

    public void Fire(Vector3 targetPosition)
    {
        if (bulletPrefab == null)
        {
            Debug.LogError("Основная пуля не назначена в инспекторе.");
            return;
        }
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, Quaternion.identity);
        // Bullet only deals damage when its name contains "_Clone", so this rename is required.
        bullet.name = bulletPrefab.name + "_Clone";

        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.useGravity = false;
            rb.isKinematic = false;
            Vector3 direction = (targetPosition - bulletSpawnPoint.position).normalized;
            // Straight, gravity-free shot at the target's position at fire time, with no lead for
            // movement.
            rb.velocity = direction * bulletSpeed;
        }

        // Передаем параметры урона и дальности, а также тег цели
        Bullet bulletScript = bullet.GetComponent<Bullet>();
        if (bulletScript != null)
        {
            bulletScript.bulletDamage = bulletDamage;
            bulletScript.SetRange(bulletRange);
            // Always "Player", whatever bulletPrefab's own tag setting.
            bulletScript.targetTag = "Player"; // Ковбой ищет цель с тегом "Player"
        }
    }

    public void DeactivateGun()
    {
        // Turns off the whole gun object, not just firing.
        gameObject.SetActive(false);
    }
}
