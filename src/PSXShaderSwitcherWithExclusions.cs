using UnityEngine;

public class PSXShaderSwitcherWithExclusions : MonoBehaviour
{
    public Shader psxShader;                // Шейдер PSX
    public Material[] excludedMaterials;    // Материалы, которые не будут затронуты

    private Material[] originalMaterials;   // Сохраненные оригинальные материалы
    private Renderer[] renderers;           // Все рендереры в сцене
    private bool isPSXShaderActive = false; // Флаг для отслеживания текущего состояния

    void Start()
    {
        // Collected once. Renderers created later are never switched or restored.
        renderers = FindObjectsOfType<Renderer>();
        SaveOriginalMaterials(); // Сохраняем исходные материалы
    }

    void SaveOriginalMaterials()
    {
        originalMaterials = new Material[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].sharedMaterial != null)
            {
                // Only the first material of each renderer is saved and swapped.
                originalMaterials[i] = renderers[i].sharedMaterial;
            }
            else
            {
                originalMaterials[i] = null; // Если материал отсутствует
            }
        }
    }



    void Update()
    {
        // Проверяем нажатие клавиши M
        if (Input.GetKeyDown(KeyCode.M))
        {
            ToggleShader();
        }
    }

    public void ToggleShader()
    {
        // With no psxShader assigned, every toggle takes the restore branch.
        if (!isPSXShaderActive && psxShader != null)
        {
            ApplyPSXShader();
            isPSXShaderActive = true;
        }
        else
        {
            RestoreOriginalMaterials();
            isPSXShaderActive = false;
        }
    }



    void ApplyPSXShader()
    {
        foreach (var renderer in renderers)
        {
            // Checks the shared material before the material property below makes a per-renderer
            // copy.
            if (renderer.sharedMaterial == null || IsMaterialExcluded(renderer.sharedMaterial))
                continue;

            // Создаем PSX-материал
            Material psxMaterial = new Material(psxShader);

            // Переносим параметры основного материала (_MainTex, _Color и т.д.)
            if (renderer.material != null)
            {
                psxMaterial.CopyPropertiesFromMaterial(renderer.material);

                // Явно переносим цвет
                psxMaterial.SetColor("_Color", renderer.material.color);

                psxMaterial.SetFloat("_ObjectDithering", 1);

                // Привязываем PSX-материал
                renderer.material = psxMaterial;
            }
        }
    }



    bool IsMaterialExcluded(Material material)
    {
        if (material == null || excludedMaterials == null)
            return false;

        // Matching by name also excludes any other material that shares an excluded material's
        // name.
        foreach (var exclude in excludedMaterials)
        {
            if (exclude == null) continue;

            // Проверяем совпадение по имени или по ссылке
            if (material.name == exclude.name || material == exclude)
            {
                return true;
            }
        }

        return false;
    }

    void RestoreOriginalMaterials()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            // Indices line up because both arrays come from the same Start pass. Destroyed
            // renderers are skipped.
            if (originalMaterials[i] != null && renderers[i] != null)
            {
                renderers[i].material = originalMaterials[i];
            }
        }
    }
}
