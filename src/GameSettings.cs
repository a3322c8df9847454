using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Owns the settings panels and the FPS, resolution, sensitivity and graphics options, saving
/// choices to PlayerPrefs.
/// </summary>
public class GameSettings : MonoBehaviour
{
    [Header("Panels")]
    public GameObject settingsPanel;    // Панель настроек
    public GameObject graphicsPanel;    // Панель графики
    public GameObject controlsPanel;    // Панель управления
    public GameObject soundPanel;       // Панель звука
    public GameObject aboutNPCsPanel;   // Панель об NPC
    public GameObject HUDPanel;         // Панель HUD
    public GameObject otherPanel;       // Панель Other

    [Header("Sensetivity")]
    public Slider sensitivitySlider;
    public TextMeshProUGUI sensitivityText;

    [Header("FPS")]
    public GameObject[] FPSTypeOptions; // Список кнопок типов FPS
    private bool FPSTypeVisible = false; // Видимость типов FPS

    [Header("Graphics")]
    public GameObject[] graphicTypeOptions; // Список типов графики
    private bool graphicTypeVisible = false; // Видимость этих панелей

    [Header("Resolution")]
    public GameObject[] resolutionTypeOptions; // Список типов разрешения
    private bool resolutionTypeVisible = false; // Видимость этих панелей

    /// <summary>
    /// This is the panel shown most recently, not the one before it; ShowPanel overwrites it on
    /// every call.
    /// </summary>
    private GameObject previousPanel;  // Для хранения предыдущей панели при переключении

    private const float MinSensitivity = 0.1f;   // Минимальная чувствительность
    private const float MaxSensitivity = 30f;    // Максимальная чувствительность

    [Header("Player Movement")]
    private bool isSettingsPanelOpenedFromPlayerMovement = false; // Флаг для открытия из PlayerMovement
    private PlayerMovement playerMovement; // Ссылка на основной скрипт

    void Start()
    {
        // Ищем и сохраняем ссылку на PlayerMovement
        playerMovement = FindObjectOfType<PlayerMovement>();
        if (playerMovement == null)
        {
            Debug.LogError("PlayerMovement not found in the scene!");
        }

        // Проверяем, что панели назначены
        if (settingsPanel == null || graphicsPanel == null || controlsPanel == null || soundPanel == null || aboutNPCsPanel == null || HUDPanel == null || otherPanel == null)
        {
            Debug.LogError("One or more panels are not assigned!");
        }

        // Установка чувствительности мыши
        float savedSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 10f);
        sensitivitySlider.minValue = MinSensitivity;
        sensitivitySlider.maxValue = MaxSensitivity;
        sensitivitySlider.value = savedSensitivity;

        // Обновляем текст при запуске и добавляем слушатель
        UpdateSensitivityText(savedSensitivity);
        // The listener is added after the initial value is set, so startup does not trigger a save
        // or a camera update.
        sensitivitySlider.onValueChanged.AddListener(OnSensitivityChanged);

        // FPS
        int savedFPS = PlayerPrefs.GetInt("TargetFPS", 144); // Загружаем сохранённый FPS
        SetTargetFPS(savedFPS); // Устанавливаем сохранённый FPS

        // Устанавливаем разрешение экрана при запуске
        int savedWidth = PlayerPrefs.GetInt("ResolutionWidth", Screen.currentResolution.width); // Ширина по умолчанию
        int savedHeight = PlayerPrefs.GetInt("ResolutionHeight", Screen.currentResolution.height); // Высота по умолчанию
        // Applied on every start, in fullscreen window mode, with the monitor's current resolution
        // as the fallback.
        Screen.SetResolution(savedWidth, savedHeight, FullScreenMode.FullScreenWindow); // Применяем разрешение

        // Скрываем все панели при запуске
        HideAllPanels();
    }

    void Update()
    {
        // Закрытие меню настроек по клавише ESC
        if (settingsPanel.activeSelf || graphicsPanel.activeSelf || controlsPanel.activeSelf || soundPanel.activeSelf || aboutNPCsPanel.activeSelf || HUDPanel.activeSelf || otherPanel.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }
    }

    // Метод для включения/выключения панели настроек (для вызова из других скриптов)
    public void ToggleSettings()
    {
        if (settingsPanel.activeSelf)
        {
            HideAllPanels();
        }
        else
        {
            ShowSettingsPanel();
        }
    }

    // Метод для скрытия всех панелей
    public void HideAllPanels()
    {
        settingsPanel?.SetActive(false);
        graphicsPanel?.SetActive(false);
        controlsPanel?.SetActive(false);
        soundPanel?.SetActive(false);
        aboutNPCsPanel?.SetActive(false);
        HUDPanel?.SetActive(false);
        otherPanel?.SetActive(false);

        // Closing everything also drops the opened-from-PlayerMovement flag, so sub panels stay
        // locked until the next flagged open.
        isSettingsPanelOpenedFromPlayerMovement = false;

        // Скрываем кнопки типов FPS
        foreach (var fpsOption in FPSTypeOptions)
        {
            fpsOption.SetActive(false);
        }

        // Скрываем типы графики
        foreach (var graphicOption in graphicTypeOptions)
        {
            graphicOption.SetActive(false);
        }

        // Скрываем типы разрешения
        foreach (var resolutionOption in resolutionTypeOptions)
        {
            resolutionOption.SetActive(false);
        }

        // Сбрасываем флаги видимости
        FPSTypeVisible = false;
        graphicTypeVisible = false;
        resolutionTypeVisible = false;
    }

    // Кнопка "Назад"
    public void OnBackButtonClicked()
    {
        // Going back from any panel opened under the flag returns straight to the pause menu, not
        // to the settings panel.
        if (isSettingsPanelOpenedFromPlayerMovement && playerMovement != null)
        {
            // Возвращаем в MainPanel
            HideAllPanels();
            playerMovement.MainPanel.SetActive(true); // Показываем MainPanel
            playerMovement.PauseGame(); // Обновляем состояние игры
            isSettingsPanelOpenedFromPlayerMovement = false; // Сбрасываем флаг

            Debug.Log("Returned to MainPanel from PlayerMovement");
        }
        else
        {
            // Стандартное поведение: возвращаемся в предыдущую панель
            // previousPanel is the panel showing now: a sub panel goes back to the settings panel,
            // the settings panel closes.
            if (previousPanel != null && previousPanel != settingsPanel)
            {
                ShowPanel(settingsPanel);
            }
            else
            {
                HideAllPanels();
            }
        }
    }

    // Показать панель настроек с флагом из PlayerMovement
    public void ShowSettingsPanel(bool openedFromPlayerMovement)
    {
        isSettingsPanelOpenedFromPlayerMovement = openedFromPlayerMovement;
        Debug.Log($"SettingsPanel opened from PlayerMovement: {isSettingsPanelOpenedFromPlayerMovement}");
        ShowPanel(settingsPanel);
    }

    // Стандартный вызов без флага
    public void ShowSettingsPanel()
    {
        ShowPanel(settingsPanel);
    }

    // Методы для отображения дочерних панелей (доступны только при открытии из PlayerMovement)
    public void ShowGraphicsPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(graphicsPanel);
        }
    }

    public void ShowControlsPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(controlsPanel);
        }
    }

    public void ShowSoundPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(soundPanel);
        }
    }

    public void ShowAboutNPCsPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(aboutNPCsPanel);
        }
    }

    public void ShowHUDPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(HUDPanel);
        }
    }

    public void ShowOtherPanel()
    {
        if (isSettingsPanelOpenedFromPlayerMovement) // Проверяем, открыт ли SettingsPanel через PlayerMovement
        {
            ShowPanel(otherPanel);
        }
    }

    private void ShowPanel(GameObject panel)
    {
        if (panel == null)
        {
            Debug.LogError("Panel is not assigned!");
            return;
        }

        // Закрываем предыдущую панель, если она есть
        if (previousPanel != null && previousPanel != panel)
        {
            // Only the last shown panel is turned off, so at most one panel opened through here
            // stays visible.
            previousPanel.SetActive(false);
        }

        // Устанавливаем новую панель как предыдущую
        previousPanel = panel;

        // Включаем текущую панель
        panel.SetActive(true);
        Debug.Log("Opened panel: " + panel.name);
    }

    public void OnSensitivityChanged(float value)
    {
        PlayerPrefs.SetFloat("MouseSensitivity", value);
        // Saved to disk on each slider change, which happens on every step of a drag.
        PlayerPrefs.Save();

        UpdateSensitivityText(value);

        // The camera is looked up on every change instead of being cached, so it is found even if
        // it appears after Start.
        CameraPlayer cameraScript = FindObjectOfType<CameraPlayer>();
        if (cameraScript != null)
        {
            cameraScript.SetSensitivity(value);
        }
    }

    void UpdateSensitivityText(float value)
    {
        sensitivityText.text = $"SENSITIVITY: {value:F1}";
    }

    //FPS
    // Метод для показа TargetFPS
    public void OnFPSTypeButtonClicked()
    {
        FPSTypeVisible = !FPSTypeVisible; // Инвертируем состояние видимости

        // Перебираем все кнопки и меняем их видимость
        foreach (var fpsOption in FPSTypeOptions)
        {
            fpsOption.SetActive(FPSTypeVisible); // Включаем или выключаем кнопки
        }
    }

    // Методы для выбора типов графики
    public void OnGraphicTypeButtonClicked()
    {
        // Переключаем видимость типов графики
        graphicTypeVisible = !graphicTypeVisible;

        // Перебираем список панелей графики и переключаем их видимость
        foreach (var graphicOption in graphicTypeOptions)
        {
            graphicOption.SetActive(graphicTypeVisible); // Включаем/выключаем панели типов графики
        }
    }

    // Методы для выбора Resolution

    public void OnResolutionTypeButtonClicked()
    {
        // Переключаем видимость типов разрешения
        resolutionTypeVisible = !resolutionTypeVisible;

        // Перебираем список кнопок разрешения и переключаем их видимость
        foreach (var resolutionOption in resolutionTypeOptions)
        {
            resolutionOption.SetActive(resolutionTypeVisible); // Включаем/выключаем кнопки разрешения
        }
    }

    void ToggleOptions(GameObject[] options)
    {
        // Reads only the first element, so the array must be non-empty and the others are forced
        // to match it.
        bool isActive = !options[0].activeSelf; // Проверяем состояние первой кнопки, чтобы переключить все

        // Переключаем состояние всех кнопок в массиве
        foreach (var option in options)
        {
            option.SetActive(isActive);
        }
    }


    //Graphics
    public void SetTargetFPS(int fps)
    {
        // Устанавливаем значение FPS
        Application.targetFrameRate = fps;
        // Сохраняем выбранное значение в PlayerPrefs
        PlayerPrefs.SetInt("TargetFPS", fps);
        PlayerPrefs.Save(); // Сохраняем изменения в PlayerPrefs
    }

    // Методы для кнопок выбора частоты кадров
    public void SetFPS144()
    {
        SetTargetFPS(144);
    }

    public void SetFPS120()
    {
        SetTargetFPS(120);
    }

    public void SetFPS90()
    {
        SetTargetFPS(90);
    }

    public void SetFPS75()
    {
        SetTargetFPS(75);
    }

    public void SetFPS60()
    {
        SetTargetFPS(60);
    }

    public void SetFPS30()
    {
        SetTargetFPS(30);
    }

    public void SetResolution2560x1440()
    {
        SetResolution(2560, 1440);
    }

    public void SetResolution1920x1080()
    {
        SetResolution(1920, 1080);
    }

    public void SetResolution1280x960()
    {
        SetResolution(1280, 960);
    }

    public void SetResolution1366x768()
    {
        SetResolution(1366, 768);
    }

    // Метод для установки разрешения
    private void SetResolution(int width, int height)
    {
        Debug.Log($"Setting resolution to {width}x{height}");
        // Screen.SetResolution takes effect at the end of the frame, not right away.
        Screen.SetResolution(width, height, FullScreenMode.FullScreenWindow); // Полноэкранный режим

        // Адаптация UI под разрешения
        AdjustUIScale();

        // Saved after being applied; GameSettings.Start and ApplyResolution read these keys back.
        PlayerPrefs.SetInt("ResolutionWidth", width);
        PlayerPrefs.SetInt("ResolutionHeight", height);
        PlayerPrefs.Save();
    }

    private void AdjustUIScale()
    {
        Debug.Log("UI scale adjusted.");
    }

    public void OnEnablePSXEffectButtonClicked()
    {
        GraphicsManager.Instance?.EnablePSXEffect();
        GraphicsManager.Instance?.ApplyChanges();
        Debug.Log("Enable PSX Effect");
    }

    public void OnDisablePSXEffectButtonClicked()
    {
        GraphicsManager.Instance?.DisablePSXEffect();
        GraphicsManager.Instance?.ApplyChanges();
        Debug.Log("Disable PSX Effect");
    }

    public void OnEnablePSXShaderManagerButtonClicked()
    {
        GraphicsManager.Instance?.EnablePSXShaderManager();
        GraphicsManager.Instance?.ApplyChanges();
        Debug.Log("Enable PSX Shader Manager");
    }

    public void OnDisablePSXShaderManagerButtonClicked()
    {
        GraphicsManager.Instance?.DisablePSXShaderManager();
        GraphicsManager.Instance?.ApplyChanges();
        Debug.Log("Disable PSX Shader Manager");
    }



}
