using System.Collections.Generic;
using UnityEngine;

public class PSXShaderSwitcherWithExclusions : MonoBehaviour
{
    public Shader psxShader;                // Шейдер PSX
    public Material[] excludedMaterials;    // Материалы, которые не будут затронуты

    private Material[] originalMaterials;   // Сохраненные оригинальные материалы
    private Renderer[] renderers;           // Все рендереры в сцене
    private bool isPSXShaderActive = false; // Флаг для отслеживания текущего состояния
    private List<Material> psxMaterials = new List<Material>(); // Созданные PSX-материалы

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
            // Renderers destroyed since Start are skipped. Only the shared material is read, so no
            // per-renderer copy is made.
            if (renderer == null || renderer.sharedMaterial == null || IsMaterialExcluded(renderer.sharedMaterial))
                continue;

            // Создаем PSX-материал
            Material psxMaterial = new Material(psxShader);
            psxMaterials.Add(psxMaterial);

            // Переносим параметры основного материала (_MainTex, _Color и т.д.)
            if (renderer.sharedMaterial != null)
            {
                psxMaterial.CopyPropertiesFromMaterial(renderer.sharedMaterial);

                // Явно переносим цвет
                psxMaterial.SetColor("_Color", renderer.sharedMaterial.color);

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
                // The PSX material made by the last switch is no longer used once restored.
                if (psxMaterials.Contains(renderers[i].sharedMaterial))
                    Destroy(renderers[i].sharedMaterial);
                renderers[i].material = originalMaterials[i];
            }
        }
        psxMaterials.Clear();
    }
}
