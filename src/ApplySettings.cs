using UnityEngine;

public class ApplySettings : MonoBehaviour
{
    void Start()
    {
        // Загружаем и применяем настройки при старте сцены
        int savedFPS = PlayerPrefs.GetInt("TargetFPS", 144); // Значение по умолчанию
        Application.targetFrameRate = savedFPS;
        // VSync is turned off here so that targetFrameRate takes effect.
        QualitySettings.vSyncCount = 0; // Отключаем VSync, чтобы FPS не ограничивался монитором
        Debug.Log($"Target FPS applied on scene load: {savedFPS}");
    }
}
