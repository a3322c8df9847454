using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes a new, unpooled decal at each particle hit and parents it to the object that was struck.
/// </summary>
public class BloodEffect : MonoBehaviour
{
    public GameObject bloodDecalPrefab; // Префаб декали
    public ParticleSystem bloodParticles; // Система частиц
    public float decalLifetime = 10f; // Время жизни декали

    /// <summary>
    /// Reused on every call, so a hit does not allocate a new list.
    /// </summary>
    private List<ParticleCollisionEvent> collisionEvents;

    void Start()
    {
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other)
    {
        // Получаем информацию о столкновении частиц
        int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(bloodParticles, other, collisionEvents);

        // Проходим по всем столкновениям
        for (int i = 0; i < numCollisionEvents; i++)
        {
            // Создаем декаль в точке столкновения
            Vector3 collisionPoint = collisionEvents[i].intersection;
            // The prefab's up axis is turned to face along the surface normal.
            Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, collisionEvents[i].normal);
            // Instantiated on every event, so a dense spray can create many objects in one frame.
            GameObject decal = GameObject.Instantiate(bloodDecalPrefab, collisionPoint, decalRotation);

            // Привязываем декаль к объекту, с которым произошло столкновение
            decal.transform.parent = other.transform;

            // Удаляем декаль после истечения времени жизни
            Destroy(decal, decalLifetime);
        }
    }
}
