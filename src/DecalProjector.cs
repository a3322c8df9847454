using UnityEngine;

public class DecalProjector : MonoBehaviour
{
    public GameObject decalPrefab;  // Префаб декали (пятна, кровь и т.д.)
    public float decalSize = 1f;    // Размер декали

    void Update()
    {
        if (Input.GetMouseButtonDown(0))  // Клик ЛКМ (можете изменить на нужное событие)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                ProjectDecal(hit);  // Проецируем декаль на поверхность
            }
        }
    }

    /// <summary>
    /// Places a decal on every left click that hits anything, facing along the surface normal.
    /// </summary>
    void ProjectDecal(RaycastHit hit)
    {
        // Проецируем декаль на объект, с которым было столкновение
        GameObject decal = Instantiate(decalPrefab, hit.point, Quaternion.identity);

        // Устанавливаем направление декали по нормали поверхности
        decal.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);

        // Устанавливаем размер декали
        decal.transform.localScale = Vector3.one * decalSize;

        // Прикрепляем декаль к объекту, чтобы она "следовала" за ним
        decal.transform.SetParent(hit.collider.transform);
    }
}
