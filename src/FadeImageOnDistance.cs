/*
 * Raises an image's alpha as the player nears this object's collider: fully clear at maxDistance
 * or beyond, fully opaque at minDistance or closer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeImageOnDistance : MonoBehaviour
{
    public Transform player;
    public Image imageToFade;
    public float maxDistance = 5f;
    public float minDistance = 1f;
    private Collider wallCollider;

    void Start()
    {
        wallCollider = GetComponent<Collider>();
        if (wallCollider == null)
        {
            Debug.LogError("На объекте стены должен быть коллайдер!");
        }
    }

    void Update()
    {
        if (wallCollider == null) return;

        // Вычисляем ближайшую точку на коллайдере стены к игроку
        Vector3 closestPoint = wallCollider.ClosestPoint(player.position);
        // If the player is inside the collider, the closest point is the player's own position, so
        // the distance is 0 and the image is fully opaque.
        float distance = Vector3.Distance(player.position, closestPoint);

        // Плавно изменяем прозрачность изображения
        float alpha = Mathf.InverseLerp(maxDistance, minDistance, distance);
        Color color = imageToFade.color;
        // With limits 5 and 1, a distance of 3 gives an alpha of 0.5.
        color.a = Mathf.Clamp01(alpha);
        imageToFade.color = color;
    }
}
