/*
 * Drives a Unity main menu: it switches which panel and which root buttons are visible, stores
 * frame rate, resolution and mouse sensitivity in PlayerPrefs, and starts levels, optionally after
 * a full-screen video. Most panel methods follow one pattern: HideAllPanels turns every panel off,
 * then one panel and a set of buttons are turned on and previousPanel records that panel. Level
 * launches go through PlayLevelWithCutscene or PlayLevelWithSpecificCutscene. These mute menu
 * music, start a VideoPlayer and hand off to a coroutine that loads the scene once the video
 * stops. The isCutscenePlaying flag they set makes Update ignore Escape, so the menu cannot be
 * reopened over a playing video.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MainMenu : MonoBehaviour
{
    public GameObject settingsPanel;
    public GameObject playPanel;
    public GameObject difficultyPanel;
    public GameObject standardLvlPanel;
    public GameObject graphicsPanel;
    public GameObject controlsPanel;
    public GameObject soundPanel;
    public GameObject aboutNPCsAndEnemies;
    public GameObject HUD;
    public GameObject Other;
    public GameObject playPanel1, playPanel2, playPanel3, playPanel4, playPanel5, playPanel6;
    public GameObject chamberOfMasteryPanel;
    public VideoPlayer videoPlayer;
    /// <summary>
    /// True until level 1 has been launched once. Start reloads it from the FirstPlayLevel1
    /// PlayerPrefs key, where 0 or a missing key means first play.
    /// </summary>
    private bool isFirstPlay = true;
    public GameObject playButton;
    public GameObject settingsButton, quitGameButton;
    /// <summary>
    /// tortenorLogos is toggled together with the root buttons. tortenorLogos2 is replaced at
    /// runtime by a tag search just before each cutscene.
    /// </summary>
    public GameObject[] tortenorLogos, tortenorLogos2;
    public GameObject versionName;
    public GameObject splash1, splash2;

    public GameObject graphicsButton;
    public GameObject controlsButton;
    public GameObject soundButton;
    public GameObject settingsExitButton;
    public GameObject chamberOfMasteryButton;
    public GameObject OtherButton;
    public GameObject HUDButton;

    public GameObject graphicTypeButton, FPSTypeButton, ResolutionTypeButton;
    public GameObject[] graphicTypeOptions, resolutionTypeOptions, FPSTypeOptions;
    /// <summary>
    /// Each bool tracks what the last click on its button set and starts at false. The first click
    /// therefore shows its options whatever their state in the scene.
    /// </summary>
    private bool graphicTypeVisible = false, resolutionTypeVisible = false, FPSTypeVisible = false;
    public Slider sensitivitySlider;
    public TextMeshProUGUI sensitivityText;
    /// <summary>
    /// Slider bounds applied in Start. Because Slider clamps its value to these bounds, a stored
    /// sensitivity outside 0.1 to 30 comes back clamped.
    /// </summary>
    private const float MinSensitivity = 0.1f;
    private const float MaxSensitivity = 30.0f;

    /// <summary>
    /// Records the last panel opened by a Show* method.
    /// </summary>
    private GameObject previousPanel;

    /// <summary>
    /// cutsceneforlevel plays before a level launched through PlayLevelWithCutscene.
    /// cutscene1stlevel plays on the first launch of build index 2, or when the player picks Yes.
    /// Start mutes audio track 0 of both, and only the launch that plays one unmutes it.
    /// </summary>
    public VideoPlayer cutsceneforlevel;
    public VideoPlayer cutscene1stlevel;

    public GameObject cutsceneChoicePanel;
    public Button yesButton;
    public Button noButton;
    /// <summary>
    /// Build index held while the choice panel waits for Yes or No. Only OnPlayButton1Clicked sets
    /// it, always to 2.
    /// </summary>
    private int currentLevelIndex;

    public AudioSource musicAudioSource;

    /// <summary>
    /// Set to true when a cutscene launch starts, and nothing in this class sets it back to false.
    /// The scene load that follows replaces this menu.
    /// </summary>
    private bool isCutscenePlaying = false;

    void Start()
    {
        // Runs first so the scene opens with no panel visible, whatever was left active in the
        // editor.
        HideAllPanels();
        isFirstPlay = PlayerPrefs.GetInt("FirstPlayLevel1", 0) == 0;
        Debug.Log("Is First Play? " + isFirstPlay);

        if (cutscene1stlevel != null)
        {
            // SetDirectAudioMute(0, ...) mutes audio track 0 in Direct output mode. This keeps
            // both videos silent until a launch unmutes the one it plays.
            cutscene1stlevel.SetDirectAudioMute(0, true);
            Debug.Log("cutscene1stlevel muted");
        }
        if (cutsceneforlevel != null)
        {
            cutsceneforlevel.SetDirectAudioMute(0, true);
            Debug.Log("cutsceneforlevel muted");
        }

        // Falls back to 144 when no rate was saved. vSyncCount is zeroed because
        // Application.targetFrameRate is ignored while VSync is on.
        int targetFPS = PlayerPrefs.GetInt("TargetFPS", 144);
        SetTargetFPS(targetFPS);
        QualitySettings.vSyncCount = 0;

        float savedSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 10f);
        // Bounds must be set before the value. Slider defaults to a 0 to 1 range, so assigning a
        // saved 10 first would clamp it to 1.
        sensitivitySlider.minValue = MinSensitivity;
        sensitivitySlider.maxValue = MaxSensitivity;
        sensitivitySlider.value = savedSensitivity;

        UpdateSensitivityText(savedSensitivity);

        // The listener is attached after the initial value is assigned, so loading the slider does
        // not trigger an extra save.
        sensitivitySlider.onValueChanged.AddListener(OnSensitivityChanged);
    }

    void Update()
    {
        // While a video is playing, Escape is ignored entirely.
        if (isCutscenePlaying)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The chamber panel is opened on top of other panels without hiding them, so Escape
            // closes only it. Any other state resets to the root menu.
            if (chamberOfMasteryPanel.activeSelf)
            {
                chamberOfMasteryPanel.SetActive(false);
            }
            else if (playPanel1.activeSelf || playPanel.activeSelf)
            {
                ShowMainMenu();
            }
            else
            {
                ShowMainMenu();
            }
        }
    }

    /// <summary>
    /// Generic entry for a button's OnClick that passes the panel in. Unlike the named Show*
    /// methods, it leaves the root buttons and logos alone.
    /// </summary>
    public void ShowPanel(GameObject panel)
    {
        HideAllPanels();
        panel.SetActive(true);
        previousPanel = panel;
    }

    /// <summary>
    /// Writes and saves on every change, so dragging the slider saves once per value step.
    /// </summary>
    public void OnSensitivityChanged(float value)
    {
        UpdateSensitivityText(value);
        PlayerPrefs.SetFloat("MouseSensitivity", value);
        PlayerPrefs.Save();
    }

    private void UpdateSensitivityText(float value)
    {
        // F1 rounds to one decimal place, so 12.345 displays as "SENSITIVITY: 12.3".
        sensitivityText.text = $"SENSITIVITY: {value:F1}";
    }

    /// <summary>
    /// Turns off every panel field, including HUD, Other and the cutscene choice panel. Root
    /// buttons, logos, splash objects and versionName are not touched here.
    /// </summary>
    void HideAllPanels()
    {
        settingsPanel?.SetActive(false);
        playPanel?.SetActive(false);
        difficultyPanel?.SetActive(false);
        standardLvlPanel?.SetActive(false);
        graphicsPanel?.SetActive(false);
        controlsPanel?.SetActive(false);
        soundPanel?.SetActive(false);
        playPanel1?.SetActive(false);
        playPanel2?.SetActive(false);
        playPanel3?.SetActive(false);
        playPanel4?.SetActive(false);
        playPanel5?.SetActive(false);
        playPanel6?.SetActive(false);
        aboutNPCsAndEnemies?.SetActive(false);
        chamberOfMasteryPanel?.SetActive(false);
        cutsceneChoicePanel?.SetActive(false);
        HUD?.SetActive(false);
        Other?.SetActive(false);
    }

    /// <summary>
    /// Null entries are skipped. It depends on UpdateWhisperingTextReferences having filled
    /// tortenorLogos2 first.
    /// </summary>
    void HideWhisperingText()
    {
        foreach (var logo in tortenorLogos2)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }
    }

    void UpdateWhisperingTextReferences()
    {
        // FindGameObjectsWithTag returns only active objects, so the array holds whatever tagged
        // text is visible at that moment.
        tortenorLogos2 = GameObject.FindGameObjectsWithTag("WhisperingTextTag");
    }

    /// <summary>
    /// Unlike ShowMainButtons, this also re-enables the logos and versionName.
    /// </summary>
    void ActivateMainButtons()
    {
        playButton.SetActive(true);
        settingsButton.SetActive(true);
        quitGameButton.SetActive(true);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(true);
            }
        }

        versionName.SetActive(true);
        splash1.SetActive(true);
        splash2.SetActive(true);
    }

    void ActivateSecondaryButtons()
    {
        graphicsButton.SetActive(true);
        controlsButton.SetActive(true);
        soundButton.SetActive(true);
        settingsExitButton.SetActive(true);
    }

    /// <summary>
    /// Touches only the three root buttons and the two splash objects. Logos and versionName keep
    /// their state.
    /// </summary>
    void HideMainButtons()
    {
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);
    }

    void ShowMainButtons()
    {
        playButton.SetActive(true);
        settingsButton.SetActive(true);
        quitGameButton.SetActive(true);
        splash1.SetActive(true);
        splash2.SetActive(true);
    }

    /// <summary>
    /// Returns to the root view: all panels off, root buttons and logos on, and the four settings
    /// sub-buttons off.
    /// </summary>
    public void ShowMainMenu()
    {
        HideAllPanels();
        ActivateMainButtons();
        graphicsButton.SetActive(false);
        controlsButton.SetActive(false);
        soundButton.SetActive(false);
        settingsExitButton.SetActive(false);
    }

    /// <summary>
    /// Logos and versionName stay as they were, because HideMainButtons does not change them.
    /// </summary>
    public void ShowPlayPanel()
    {
        HideAllPanels();
        playPanel.SetActive(true);
        previousPanel = playPanel;
        HideMainButtons();
    }

    /// <summary>
    /// ActivateMainButtons is followed by turning each of its objects off again. The net result is
    /// difficultyPanel alone, with buttons, logos, splash and version hidden.
    /// </summary>
    public void ShowDifficultyPanel()
    {
        HideAllPanels();
        difficultyPanel.SetActive(true);
        previousPanel = difficultyPanel;
        ActivateMainButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
    }

    /// <summary>
    /// Same net layout as ShowDifficultyPanel, with standardLvlPanel as the only visible panel.
    /// </summary>
    public void ShowStandardLvlPanel()
    {
        HideAllPanels();
        standardLvlPanel.SetActive(true);
        previousPanel = standardLvlPanel;
        ActivateMainButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
    }

    /// <summary>
    /// Each ShowPlayPanelN shows its own panel and hides the root buttons. The matching
    /// HidePlayPanelN hides all panels and restores the buttons and splash, leaving logos as they
    /// are.
    /// </summary>
    public void ShowPlayPanel1()
    {
        HideAllPanels();
        playPanel1.SetActive(true);
        previousPanel = playPanel1;
        HideMainButtons();
    }

    public void HidePlayPanel1()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    public void ShowPlayPanel2()
    {
        HideAllPanels();
        playPanel2.SetActive(true);
        previousPanel = playPanel2;
        HideMainButtons();
    }

    public void HidePlayPanel2()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    public void ShowPlayPanel3()
    {
        HideAllPanels();
        playPanel3.SetActive(true);
        previousPanel = playPanel3;
        HideMainButtons();
    }

    public void HidePlayPanel3()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    public void ShowPlayPanel4()
    {
        HideAllPanels();
        playPanel4.SetActive(true);
        previousPanel = playPanel4;
        HideMainButtons();
    }

    public void HidePlayPanel4()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    public void ShowPlayPanel5()
    {
        HideAllPanels();
        playPanel5.SetActive(true);
        previousPanel = playPanel5;
        HideMainButtons();
    }

    public void HidePlayPanel5()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    public void ShowPlayPanel6()
    {
        HideAllPanels();
        playPanel6.SetActive(true);
        previousPanel = playPanel6;
        HideMainButtons();
    }

    public void HidePlayPanel6()
    {
        HideAllPanels();
        ShowMainButtons();
    }

    /// <summary>
    /// Opens settings along with the four secondary buttons. Those stay on while moving between the
    /// graphics, controls, sound, HUD, Other and about pages, until ShowMainMenu turns them off.
    /// </summary>
    public void ShowSettingsPanel()
    {
        HideAllPanels();
        settingsPanel.SetActive(true);
        previousPanel = settingsPanel;
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
    }

    public void ShowGraphicsPanel()
    {
        HideAllPanels();
        graphicsPanel.SetActive(true);
        previousPanel = graphicsPanel;
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
    }

    public void OnGraphicTypeButtonClicked()
    {
        // The state flips before the loop, so every option in the group ends up matching the new
        // state.
        graphicTypeVisible = !graphicTypeVisible;
        foreach (var option in graphicTypeOptions)
        {
            option.SetActive(graphicTypeVisible);
        }
    }

    public void OnResolutionTypeButtonClicked()
    {
        resolutionTypeVisible = !resolutionTypeVisible;
        foreach (var option in resolutionTypeOptions)
        {
            option.SetActive(resolutionTypeVisible);
        }
    }

    public void OnFPSTypeButtonClicked()
    {
        FPSTypeVisible = !FPSTypeVisible;
        foreach (var option in FPSTypeOptions)
        {
            option.SetActive(FPSTypeVisible);
        }
    }

    /// <summary>
    /// Does not call HideAllPanels, so the panel that was open stays active underneath.
    /// </summary>
    public void ShowChamberOfMasteryPanel()
    {
        chamberOfMasteryPanel.SetActive(true);
        previousPanel = chamberOfMasteryPanel;
    }

    /// <summary>
    /// HideAllPanels already turned HUD and Other off. The explicit calls at the end leave only HUD
    /// on, which makes HUD and Other an either-or pair.
    /// </summary>
    public void ShowHUDPanel()
    {
        HideAllPanels();
        previousPanel = HUD;
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
        Other.SetActive(false);
        HUD.SetActive(true);
    }

    public void ShowOtherPanel()
    {
        HideAllPanels();
        previousPanel = Other;
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
        Other.SetActive(true);
        HUD.SetActive(false);
    }

    /// <summary>
    /// Applies the rate without saving it. Start uses this to restore the stored value.
    /// </summary>
    void SetTargetFPS(int fps)
    {
        Application.targetFrameRate = fps;
        Debug.Log($"Target FPS set to: {fps}");
    }

    /// <summary>
    /// Each SetFPS method saves before applying, so the choice persists and Start reads TargetFPS
    /// back on the next launch. For example, after SetFPS60 a restart runs SetTargetFPS(60).
    /// </summary>
    public void SetFPS144()
    {
        PlayerPrefs.SetInt("TargetFPS", 144);
        PlayerPrefs.Save();
        SetTargetFPS(144);
    }

    public void SetFPS120()
    {
        PlayerPrefs.SetInt("TargetFPS", 120);
        PlayerPrefs.Save();
        SetTargetFPS(120);
    }

    public void SetFPS90()
    {
        PlayerPrefs.SetInt("TargetFPS", 90);
        PlayerPrefs.Save();
        SetTargetFPS(90);
    }

    public void SetFPS75()
    {
        PlayerPrefs.SetInt("TargetFPS", 75);
        PlayerPrefs.Save();
        SetTargetFPS(75);
    }

    public void SetFPS60()
    {
        PlayerPrefs.SetInt("TargetFPS", 60);
        PlayerPrefs.Save();
        SetTargetFPS(60);
    }

    public void SetFPS30()
    {
        PlayerPrefs.SetInt("TargetFPS", 30);
        PlayerPrefs.Save();
        SetTargetFPS(30);
    }

    /// <summary>
    /// Applies the size immediately in FullScreenWindow mode and stores it under ResolutionWidth
    /// and ResolutionHeight. Start in this class does not read these keys.
    /// </summary>
    public void SetResolution2560x1440()
    {
        Debug.Log("Setting resolution to 2560x1440");
        Screen.SetResolution(2560, 1440, FullScreenMode.FullScreenWindow);
        AdjustUIScale();
        PlayerPrefs.SetInt("ResolutionWidth", 2560);
        PlayerPrefs.SetInt("ResolutionHeight", 1440);
        PlayerPrefs.Save();
    }

    public void SetResolution1920x1080()
    {
        Debug.Log("Setting resolution to 1920x1080");
        Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
        AdjustUIScale();
        PlayerPrefs.SetInt("ResolutionWidth", 1920);
        PlayerPrefs.SetInt("ResolutionHeight", 1080);
        PlayerPrefs.Save();
    }

    public void SetResolution1280x960()
    {
        Debug.Log("Setting resolution to 1280x960");
        Screen.SetResolution(1280, 960, FullScreenMode.FullScreenWindow);
        AdjustUIScale();
        PlayerPrefs.SetInt("ResolutionWidth", 1280);
        PlayerPrefs.SetInt("ResolutionHeight", 960);
        PlayerPrefs.Save();
    }

    public void SetResolution1366x768()
    {
        Debug.Log("Setting resolution to 1366x768");
        Screen.SetResolution(1366, 768, FullScreenMode.FullScreenWindow);
        AdjustUIScale();
        PlayerPrefs.SetInt("ResolutionWidth", 1366);
        PlayerPrefs.SetInt("ResolutionHeight", 768);
        PlayerPrefs.Save();
    }

    void AdjustUIScale()
    {
    }

    /// <summary>
    /// Uses the same layout as the other settings sub-pages, with controlsPanel as the visible
    /// page.
    /// </summary>
    public void ShowControlsPanel()
    {
        HideAllPanels();
        previousPanel = controlsPanel;
        controlsPanel.SetActive(true);
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
        chamberOfMasteryPanel.SetActive(false);
        HUD?.SetActive(false);
        Other?.SetActive(false);
    }

    public void ShowSoundPanel()
    {
        HideAllPanels();
        previousPanel = soundPanel;
        soundPanel.SetActive(true);
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(false);
    }

    /// <summary>
    /// Turns on the secondary buttons, so this page behaves like a settings sub-page.
    /// </summary>
    public void ShowAboutNPCsAndEnemiesPanel()
    {
        HideAllPanels();
        previousPanel = aboutNPCsAndEnemies;
        soundPanel.SetActive(false);
        ActivateSecondaryButtons();
        playButton.SetActive(false);
        settingsButton.SetActive(false);
        quitGameButton.SetActive(false);
        splash1.SetActive(false);
        splash2.SetActive(false);

        foreach (var logo in tortenorLogos)
        {
            if (logo != null)
            {
                logo.SetActive(false);
            }
        }

        versionName.SetActive(false);
        aboutNPCsAndEnemies.SetActive(true);
    }

    /// <summary>
    /// Stops the menu video before loading build index 1. A single-mode load replaces this scene.
    /// </summary>
    public void StartGame()
    {
        videoPlayer?.Stop();
        SceneManager.LoadScene(1);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// On the first launch, build index 2 always gets cutscene1stlevel with no choice offered.
    /// Later launches show the Yes/No panel. For example, on a fresh install the key is missing, so
    /// GetInt returns 0, isFirstPlay is true, the video plays and the key becomes 1. In the next
    /// session GetInt returns 1 and the choice panel opens with currentLevelIndex 2.
    /// </summary>
    public void OnPlayButton1Clicked()
    {
        Debug.Log("OnPlayButton1Clicked called. isFirstPlay: " + isFirstPlay);
        if (isFirstPlay)
        {
            Debug.Log("First play - playing cutscene1stlevel");
            if (cutscene1stlevel == null)
            {
                // Returns before the flag is saved, so a missing video leaves the next launch
                // still counted as the first.
                Debug.LogError("cutscene1stlevel is null, loading level directly");
                SceneManager.LoadScene(2);
                return;
            }
            PlayLevelWithSpecificCutscene(2, cutscene1stlevel);
            isFirstPlay = false;
            PlayerPrefs.SetInt("FirstPlayLevel1", 1);
            PlayerPrefs.Save();
            Debug.Log("First play completed, PlayerPrefs saved");
        }
        else
        {
            Debug.Log("Not first play - showing cutscene choice panel");
            currentLevelIndex = 2;
            ShowCutsceneChoicePanel();
        }
    }

    /// <summary>
    /// Sets isCutscenePlaying before anything else so Escape cannot reopen the menu mid-launch. It
    /// hides the menu video and the other cutscene so only the chosen one renders. Resetting time
    /// to 0 restarts a video that was played earlier. With a null video it loads the scene at once.
    /// </summary>
    public void PlayLevelWithSpecificCutscene(int levelIndex, VideoPlayer specificCutscene)
    {
        isCutscenePlaying = true;
        Debug.Log($"PlayLevelWithSpecificCutscene called with level: {levelIndex}");
        HideAllPanels();
        UpdateWhisperingTextReferences();
        HideWhisperingText();

        if (specificCutscene != null)
        {
            // The cursor is hidden for the video and not shown again here; the scene load follows.
            Cursor.visible = false;

            if (videoPlayer != null)
            {
                videoPlayer.gameObject.SetActive(false);
                Debug.Log("videoPlayer deactivated");
            }
            if (cutsceneforlevel != null && cutsceneforlevel != specificCutscene)
            {
                cutsceneforlevel.gameObject.SetActive(false);
            }

            specificCutscene.gameObject.SetActive(true);
            specificCutscene.SetDirectAudioMute(0, false);
            specificCutscene.time = 0;
            specificCutscene.Play();
            Debug.Log($"specificCutscene ({specificCutscene.name}) started playing from beginning");

            if (musicAudioSource != null)
            {
                musicAudioSource.mute = true;
                Debug.Log("Music muted during specific cutscene.");
            }

            StartCoroutine(LoadLevelAfterCutscene(levelIndex, specificCutscene));
        }
        else
        {
            Debug.Log("No specific cutscene, loading level directly");
            UnityEngine.SceneManagement.SceneManager.LoadScene(levelIndex);
        }
    }

    private System.Collections.IEnumerator LoadLevelAfterCutscene(int levelIndex, VideoPlayer specificCutscene)
    {
        Debug.Log($"Waiting for {specificCutscene.name} to finish...");
        // Polls one frame at a time. isPlaying can still be false for a few frames after Play()
        // while the video prepares, so the wait for the end starts once it plays.
        yield return new WaitUntil(() => specificCutscene.isPlaying);
        // Exits on the first frame isPlaying is false, whether the clip reached its end or was
        // stopped. A looping clip keeps isPlaying true, so the load would not happen.
        while (specificCutscene.isPlaying)
        {
            yield return null;
        }
        isCutscenePlaying = true;
        Debug.Log($"{specificCutscene.name} finished, loading level: {levelIndex}");
        // Re-mutes the cutscene and re-enables the menu video before loading, which restores the
        // state Start set up.
        specificCutscene.SetDirectAudioMute(0, true);
        if (videoPlayer != null)
        {
            videoPlayer.gameObject.SetActive(true);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelIndex);
    }

    /// <summary>
    /// When the panel or either button is missing, it skips the question and plays the level
    /// through cutsceneforlevel.
    /// </summary>
    private void ShowCutsceneChoicePanel()
    {
        Debug.Log("ShowCutsceneChoicePanel called");
        if (cutsceneChoicePanel == null)
        {
            Debug.LogError("cutsceneChoicePanel is null! Cannot show panel.");
            PlayLevelWithCutscene(currentLevelIndex);
            return;
        }
        if (yesButton == null || noButton == null)
        {
            Debug.LogError("yesButton or noButton is null! Cannot set up listeners.");
            cutsceneChoicePanel.SetActive(false);
            PlayLevelWithCutscene(currentLevelIndex);
            return;
        }
        cutsceneChoicePanel.SetActive(true);
        Debug.Log("cutsceneChoicePanel activated");
        // Clearing before adding keeps handlers from stacking when the panel opens again. Without
        // it, a second opening would run the choice twice per click. RemoveAllListeners removes
        // only listeners added in code, not ones set in the Inspector.
        yesButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(() => OnCutsceneChoiceYes());
        noButton.onClick.AddListener(() => OnCutsceneChoiceNo());
        Debug.Log("Button listeners assigned");
    }

    /// <summary>
    /// Yes replays cutscene1stlevel for the stored level. With no such video, the level loads
    /// directly.
    /// </summary>
    public void OnCutsceneChoiceYes()
    {
        Debug.Log("Cutscene choice: Yes");
        cutsceneChoicePanel.SetActive(false);
        if (cutscene1stlevel == null)
        {
            Debug.LogError("cutscene1stlevel is null, loading level directly");
            UnityEngine.SceneManagement.SceneManager.LoadScene(currentLevelIndex);
            return;
        }
        PlayLevelWithSpecificCutscene(currentLevelIndex, cutscene1stlevel);
    }

    /// <summary>
    /// No plays cutsceneforlevel instead of cutscene1stlevel. It disables the cutscene1stlevel
    /// object after the coroutine has already started.
    /// </summary>
    public void OnCutsceneChoiceNo()
    {
        Debug.Log("Cutscene choice: No");
        cutsceneChoicePanel.SetActive(false);
        if (cutsceneforlevel == null)
        {
            Debug.LogError("cutsceneforlevel is null, loading level directly");
            UnityEngine.SceneManagement.SceneManager.LoadScene(currentLevelIndex);
            return;
        }
        PlayLevelWithCutscene(currentLevelIndex);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Buttons 2 to 7 load build indices 3 to 8, each after cutsceneforlevel. They reach into
    /// cutscene1stlevel, so that field must be assigned.
    /// </summary>
    public void OnPlayButton2Clicked()
    {
        PlayLevelWithCutscene(3);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    public void OnPlayButton3Clicked()
    {
        PlayLevelWithCutscene(4);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    public void OnPlayButton4Clicked()
    {
        PlayLevelWithCutscene(5);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    public void OnPlayButton5Clicked()
    {
        PlayLevelWithCutscene(6);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    public void OnPlayButton6Clicked()
    {
        PlayLevelWithCutscene(7);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    public void OnPlayButton7Clicked()
    {
        PlayLevelWithCutscene(8);
        cutscene1stlevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the static PlayerPositionManager.playerPosition to the origin, then loads build index 9
    /// with no cutscene.
    /// </summary>
    public void OnPlayGameMode4Clicked()
    {
        PlayerPositionManager.playerPosition = new Vector3(0, 0, 0);
        UnityEngine.SceneManagement.SceneManager.LoadScene(9);
    }

    /// <summary>
    /// Follows the same sequence as PlayLevelWithSpecificCutscene, with cutsceneforlevel as the
    /// fixed video and cutscene1stlevel as the one hidden.
    /// </summary>
    public void PlayLevelWithCutscene(int levelIndex)
    {
        isCutscenePlaying = true;
        Debug.Log($"PlayLevelWithCutscene called for level: {levelIndex}");
        HideAllPanels();
        UpdateWhisperingTextReferences();
        HideWhisperingText();

        if (cutsceneforlevel != null)
        {
            Cursor.visible = false;

            if (videoPlayer != null)
            {
                videoPlayer.gameObject.SetActive(false);
                Debug.Log("videoPlayer deactivated");
            }
            if (cutscene1stlevel != null && cutscene1stlevel != cutsceneforlevel)
            {
                cutscene1stlevel.gameObject.SetActive(false);
            }

            cutsceneforlevel.gameObject.SetActive(true);
            cutsceneforlevel.SetDirectAudioMute(0, false);
            cutsceneforlevel.time = 0;
            cutsceneforlevel.Play();
            Debug.Log("cutsceneforlevel started playing from beginning");

            if (musicAudioSource != null)
            {
                musicAudioSource.mute = true;
                Debug.Log("Music muted during cutscene.");
            }

            StartCoroutine(LoadLevelAfterCutscene(levelIndex));
        }
        else
        {
            Debug.Log("cutsceneforlevel is null, loading level directly");
            UnityEngine.SceneManagement.SceneManager.LoadScene(levelIndex);
        }
    }

    /// <summary>
    /// Mirrors the two-argument coroutine but reads the cutsceneforlevel field on every check
    /// instead of taking the video as a parameter.
    /// </summary>
    private System.Collections.IEnumerator LoadLevelAfterCutscene(int levelIndex)
    {
        Debug.Log("Waiting for cutsceneforlevel to finish...");
        yield return new WaitUntil(() => cutsceneforlevel.isPlaying);
        while (cutsceneforlevel.isPlaying)
        {
            yield return null;
        }
        isCutscenePlaying = true;
        Debug.Log($"cutsceneforlevel finished, loading level: {levelIndex}");
        cutsceneforlevel.SetDirectAudioMute(0, true);
        if (videoPlayer != null)
        {
            videoPlayer.gameObject.SetActive(true);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelIndex);
    }

    public void OnGraphicsButtonClicked()
    {
        ShowGraphicsPanel();
    }

    public void OnControlsButtonClicked()
    {
        ShowControlsPanel();
    }

    public void OnSoundButtonClicked()
    {
        ShowSoundPanel();
    }

    public void OnAboutNPCsAndEnemiesButtonClicked()
    {
        ShowAboutNPCsAndEnemiesPanel();
    }

    public void OnEnablePSXEffectButtonClicked()
    {
        // ?. skips the call when GraphicsManager.Instance is null, so the click then only writes
        // the log line.
        GraphicsManager.Instance?.EnablePSXEffect();
        Debug.Log("Enable 1");
    }

    public void OnDisablePSXEffectButtonClicked()
    {
        GraphicsManager.Instance?.DisablePSXEffect();
        Debug.Log("Disable 1");
    }

    public void OnEnablePSXShaderManagerButtonClicked()
    {
        GraphicsManager.Instance?.EnablePSXShaderManager();
        Debug.Log("Enable 2");
    }

    public void OnDisablePSXShaderManagerButtonClicked()
    {
        GraphicsManager.Instance?.DisablePSXShaderManager();
        Debug.Log("Disable 2");
    }
}
