/*
 * Keeps one persistent instance that switches two PSX rendering components across the scene
 * according to stored player settings. Awake loads both flags from PlayerPrefs, where a missing
 * key means enabled, and applies them. Each public Enable or Disable method sets one flag, saves
 * it and applies again. Applying first collects every scene object that carries either component,
 * so objects from newly loaded scenes are included, then sets each component's enabled state and
 * renders the main camera once.
 */
using UnityEngine;
using PSXShaderKit;
using System.Linq;

public class GraphicsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys itself.
    /// </summary>
    public static GraphicsManager Instance;

    public GameObject[] objectsWithPSXEffect;
    public GameObject[] objectsWithPSXShaderManager;

    public bool enablePSXEffect = true;
    public bool enablePSXShaderManager = true;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so a duplicate still loads and applies
            // the saved flags below.
            Destroy(gameObject);
        }

        // Загружаем состояния эффектов при старте
        enablePSXEffect = PlayerPrefs.GetInt("PSXEffectEnabled", 1) == 1;
        enablePSXShaderManager = PlayerPrefs.GetInt("PSXShaderManagerEnabled", 1) == 1;

        Debug.Log($"Loaded from PlayerPrefs: PSXEffectEnabled: {enablePSXEffect}, PSXShaderManagerEnabled: {enablePSXShaderManager}");

        // Применяем изменения к эффектам
        ApplyChanges();
    }

    void Start()
    {
        Debug.Log($"PSXEffectEnabled: {enablePSXEffect}, PSXShaderManagerEnabled: {enablePSXShaderManager}");
    }

    public void EnablePSXEffect()
    {
        enablePSXEffect = true;
        PlayerPrefs.SetInt("PSXEffectEnabled", 1);
        // Written to disk at once, not only when the application quits.
        PlayerPrefs.Save();
        ApplyChanges();
    }

    public void DisablePSXEffect()
    {
        enablePSXEffect = false;
        PlayerPrefs.SetInt("PSXEffectEnabled", 0);
        PlayerPrefs.Save();
        ApplyChanges();
    }

    public void EnablePSXShaderManager()
    {
        enablePSXShaderManager = true;
        PlayerPrefs.SetInt("PSXShaderManagerEnabled", 1);
        PlayerPrefs.Save();
        ApplyChanges();
    }

    public void DisablePSXShaderManager()
    {
        enablePSXShaderManager = false;
        PlayerPrefs.SetInt("PSXShaderManagerEnabled", 0);
        PlayerPrefs.Save();
        ApplyChanges();
    }

    public void ApplyChanges()
    {
        Debug.Log("Applying changes...");

        // Replaces whatever arrays were set in the Inspector with the objects found now.
        UpdateGraphicsReferences();  // Обновляем ссылки на объекты

        if (objectsWithPSXEffect != null && objectsWithPSXEffect.Length > 0)
        {
            foreach (GameObject obj in objectsWithPSXEffect)
            {
                if (obj != null)
                {
                    var effect = obj.GetComponent<PSXPostProcessEffect>();
                    if (effect != null)
                    {
                        effect.enabled = enablePSXEffect;  // Применяем состояние сразу
                        Debug.Log($"Effect enabled: {effect.enabled} for {obj.name}");
                    }
                    else
                    {
                        Debug.LogWarning($"PSXPostProcessEffect not found on {obj.name}");
                    }
                }
                else
                {
                    Debug.LogWarning("One of the objects in objectsWithPSXEffect is null");
                }
            }
        }
        else
        {
            Debug.LogWarning("objectsWithPSXEffect array is null or empty");
        }

        if (objectsWithPSXShaderManager != null && objectsWithPSXShaderManager.Length > 0)
        {
            foreach (GameObject obj in objectsWithPSXShaderManager)
            {
                if (obj != null)
                {
                    var shader = obj.GetComponent<PSXShaderManager>();
                    if (shader != null)
                    {
                        shader.enabled = enablePSXShaderManager;  // Применяем состояние сразу
                        Debug.Log($"Shader Manager enabled: {shader.enabled} for {obj.name}");
                    }
                    else
                    {
                        Debug.LogWarning($"PSXShaderManager not found on {obj.name}");
                    }
                }
                else
                {
                    Debug.LogWarning("One of the objects in objectsWithPSXShaderManager is null");
                }
            }
        }
        else
        {
            Debug.LogWarning("objectsWithPSXShaderManager array is null or empty");
        }

        // Принудительное обновление рендеринга
        ForceRenderingUpdate();
    }

    /// <summary>
    /// FindObjectsOfType with no extra arguments returns only active components, so objects in
    /// disabled hierarchies keep their current state.
    /// </summary>
    private void UpdateGraphicsReferences()
    {
        // Обновляем объекты с эффектами
        objectsWithPSXEffect = Object.FindObjectsOfType<PSXPostProcessEffect>()
                                    .Select(effect => effect.gameObject)
                                    .ToArray();

        // Обновляем объекты с менеджером шейдеров
        objectsWithPSXShaderManager = Object.FindObjectsOfType<PSXShaderManager>()
                                        .Select(shader => shader.gameObject)
                                        .ToArray();

        Debug.Log($"Found {objectsWithPSXEffect.Length} PSXPostProcessEffect objects and {objectsWithPSXShaderManager.Length} PSXShaderManager objects");
    }

    private void ForceRenderingUpdate()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            // Camera.Render draws one extra frame right away, outside the normal render loop.
            cam.Render();
            Debug.Log("Forced camera render");
        }
        else
        {
            Debug.LogWarning("Main camera not found, cannot force render");
        }
    }
}
