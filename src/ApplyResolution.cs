/*
 * Applies the saved resolution as a fullscreen window when the component starts; the static method
 * can also be called directly, and unsaved keys fall back to the monitor's current resolution.
 */
using UnityEngine;

public class ApplyResolution : MonoBehaviour
{
    void Start()
    {
        ApplyNewResolution();
    }

    public static void ApplyNewResolution()
    {
        // Загружаем сохранённые размеры или берём стандартные
        int width = PlayerPrefs.GetInt("ResolutionWidth", Screen.currentResolution.width);
        int height = PlayerPrefs.GetInt("ResolutionHeight", Screen.currentResolution.height);

        // Применяем разрешение в полноэкранном окне
        Screen.SetResolution(width, height, FullScreenMode.FullScreenWindow);

        Debug.Log($"Applied resolution: {width}x{height}");
    }
}
