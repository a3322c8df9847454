using UnityEngine;

public class DecalCollisionFilter : MonoBehaviour
{
    public LayerMask groundLayer;
    public LayerMask wallLayer;
    private Collider decalCollider;

    /// <summary>
    /// Moves the decal onto the Ignore Raycast layer so raycasts skip it.
    /// </summary>
    void Start()
    {
        // Получаем компонент коллайдера на декале
        decalCollider = GetComponent<Collider>();

        if (decalCollider != null)
        {
            // Устанавливаем слой декали, чтобы её можно было фильтровать
            decalCollider.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

            // Включаем коллизии с землей и стенами: каждый слой из масок
            for (int layer = 0; layer < 32; layer++)
            {
                if ((groundLayer.value & (1 << layer)) != 0)
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), layer, false);
                if ((wallLayer.value & (1 << layer)) != 0)
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), layer, false);
            }
        }
    }
}
