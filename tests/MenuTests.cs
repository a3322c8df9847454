using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static MenuScenes;

public class MenuTests
{
    /// <summary>
    /// One step is needed so that the menu's start-up code has run before the test inspects it.
    /// </summary>
    static MainMenu OpenMenu()
    {
        Engine.LoadScene("MainMenu");
        Engine.Step();
        return Object.FindObjectOfType<MainMenu>();
    }

    /// <summary>
    /// Every panel MainMenu can show; the tests check that exactly one of these is active after
    /// each open call.
    /// </summary>
    static GameObject[] Panels(MainMenu m) => new[] { m.settingsPanel, m.playPanel, m.difficultyPanel, m.standardLvlPanel,
        m.graphicsPanel, m.controlsPanel, m.soundPanel, m.playPanel1, m.playPanel2, m.playPanel3, m.playPanel4, m.playPanel5,
        m.playPanel6, m.aboutNPCsAndEnemies, m.chamberOfMasteryPanel, m.cutsceneChoicePanel, m.HUD, m.Other };

    [Fact]
    public void MenuButtonsOpenOnePanelAndEscapeReturnsToTheMainButtons()
    {
        Engine.Reset();
        Register();
        var menu = OpenMenu();
        // Right after loading, no panel is open and only the main-menu canvas is shown.
        Assert.All(Panels(menu), p => Assert.False(p.activeSelf));
        var ui = Object.FindObjectOfType<UIManager>();
        Assert.Equal((true, false), (ui.mainMenuCanvas.activeSelf, ui.sampleSceneCanvas.activeSelf));

        // Pairs of method name and the panel field it should open, split on spaces. The generated
        // part starts with a space so that ShowPlayPanel1 does not run into Other, and it adds
        // pairs up to ShowPlayPanel6 playPanel6.
        var opens = ("ShowPlayPanel playPanel ShowDifficultyPanel difficultyPanel ShowStandardLvlPanel standardLvlPanel ShowSettingsPanel settingsPanel " +
            "OnGraphicsButtonClicked graphicsPanel OnControlsButtonClicked controlsPanel OnSoundButtonClicked soundPanel ShowHUDPanel HUD " +
            "OnAboutNPCsAndEnemiesButtonClicked aboutNPCsAndEnemies ShowOtherPanel Other" +
            string.Concat(Enumerable.Range(1, 6).Select(i => $" ShowPlayPanel{i} playPanel{i}"))).Split(' ');
        // Steps by two: opens[i] is the method and opens[i + 1] the panel field. Each call must
        // leave exactly that panel active and hide the play button, whichever panel was open
        // before.
        for (int i = 0; i < opens.Length; i += 2)
        {
            typeof(MainMenu).GetMethod(opens[i]).Invoke(menu, null);
            Assert.Equal(new[] { typeof(MainMenu).GetField(opens[i + 1]).GetValue(menu) }, Panels(menu).Where(p => p.activeSelf));
            Assert.False(menu.playButton.activeSelf);
        }
        // playPanel6 is still open from the loop, so this checks that ShowPanel, called directly,
        // also hides the other panels.
        menu.ShowPanel(menu.soundPanel);
        Assert.Equal(new[] { menu.soundPanel }, Panels(menu).Where(p => p.activeSelf));

        // Each option button toggles its whole option list: one click shows every entry, and the
        // next click hides them all.
        foreach (var (toggle, options) in new (System.Action, GameObject[])[] { (menu.OnGraphicTypeButtonClicked, menu.graphicTypeOptions),
            (menu.OnFPSTypeButtonClicked, menu.FPSTypeOptions), (menu.OnResolutionTypeButtonClicked, menu.resolutionTypeOptions) })
        {
            toggle();
            Assert.All(options, o => Assert.True(o.activeSelf));
            toggle();
            Assert.All(options, o => Assert.False(o.activeSelf));
        }

        // Escape backs out one level at a time: from the chamber panel to playPanel1, then from
        // playPanel1 to the main buttons, with the version name, splash and first logo shown
        // again.
        menu.ShowPlayPanel1();
        menu.ShowChamberOfMasteryPanel();
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        Assert.Equal((false, true), (menu.chamberOfMasteryPanel.activeSelf, menu.playPanel1.activeSelf));
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.playPanel1.activeSelf);
        Assert.True(menu.playButton.activeSelf && menu.versionName.activeSelf && menu.splash1.activeSelf && menu.tortenorLogos[0].activeSelf);
        // From the sound panel, a single Escape closes both the panel and the settings sub-buttons
        // and brings back the play button.
        menu.OnSoundButtonClicked();
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.graphicsButton.activeSelf || menu.controlsButton.activeSelf || menu.soundButton.activeSelf || menu.settingsExitButton.activeSelf);
        Assert.True(menu.playButton.activeSelf && !menu.soundPanel.activeSelf);

        var tooltip = Object.FindObjectOfType<TooltipController>();
        // Showing the tooltip makes its canvas fully opaque and hides the hint text; hiding it
        // does the reverse. Both calls run with the null second entry in textsToHide.
        tooltip.ShowTooltip();
        Assert.Equal((1f, false), (tooltip.tooltipCanvas.alpha, tooltip.textsToHide[0].gameObject.activeSelf));
        tooltip.HideTooltip();
        Assert.Equal((0f, true), (tooltip.tooltipCanvas.alpha, tooltip.textsToHide[0].gameObject.activeSelf));

        var scroll = Object.FindObjectOfType<ScrollRect>();
        // Positions outside 0 to 1 are pulled back within one frame: 1.4 ends at 1 and -0.3 at 0,
        // each to three decimals.
        scroll.verticalNormalizedPosition = 1.4f;
        Engine.Step();
        Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        scroll.verticalNormalizedPosition = -0.3f;
        Engine.Step();
        Assert.Equal(0f, scroll.verticalNormalizedPosition, 3);

        menu.ExitGame();
        // The quit is seen through Engine.QuitRequested, so the test can go on to check the
        // exception count.
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DisplaySettingsAreSavedAppliedAndReappliedInTheNextScene()
    {
        Engine.Reset();
        Register();
        var menu = OpenMenu();
        // Defaults before any change: 144 FPS with vsync off, and a sensitivity of 10 shown with
        // one decimal.
        Assert.Equal((144, 0, "SENSITIVITY: 10.0"), (Application.targetFrameRate, QualitySettings.vSyncCount, menu.sensitivityText.text));

        // Both settings are checked after one step, both in effect and in PlayerPrefs.
        menu.SetFPS60();
        menu.SetResolution1280x960();
        Engine.Step();
        Assert.Equal((60, 1280, 960), (Application.targetFrameRate, Screen.width, Screen.height));
        Assert.Equal((60, 1280, 960), (PlayerPrefs.GetInt("TargetFPS"), PlayerPrefs.GetInt("ResolutionWidth"), PlayerPrefs.GetInt("ResolutionHeight")));

        // The slider saves its raw value but shows one decimal: 12.345 is stored unchanged and
        // shown as 12.3, while 99 is shown as 30.0, where the text is capped.
        menu.sensitivitySlider.value = 12.345f;
        Assert.Equal((12.345f, "SENSITIVITY: 12.3"), (PlayerPrefs.GetFloat("MouseSensitivity"), menu.sensitivityText.text));
        menu.sensitivitySlider.value = 99f;
        Assert.Equal("SENSITIVITY: 30.0", menu.sensitivityText.text);
        menu.sensitivitySlider.value = 7.5f;

        // As after a restart: nothing applied yet, the saved values are read back in the level.
        Application.targetFrameRate = -1;
        // Sets the frame rate and screen to values that differ from the saved ones, so that the
        // level's restore is visible.
        Screen.SetResolution(800, 600, FullScreenMode.Windowed);
        Engine.LoadScene("Level1");
        // Two frames pass before the check. The level restores 60 FPS and 1280x960, and the mode
        // becomes FullScreenWindow although Windowed was set.
        Engine.Step(2);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal((1280, 960, FullScreenMode.FullScreenWindow), (Screen.width, Screen.height, Screen.fullScreenMode));
        var settings = Object.FindObjectOfType<GameSettings>();
        // The level's GameSettings reads back the last saved sensitivity, 7.5, and its own changes
        // are written to the same keys the menu uses.
        Assert.Equal((7.5f, "SENSITIVITY: 7.5"), (settings.sensitivitySlider.value, settings.sensitivityText.text));

        settings.SetFPS30();
        settings.sensitivitySlider.value = 3f;
        Assert.Equal((30, 30, 3f), (Application.targetFrameRate, PlayerPrefs.GetInt("TargetFPS"), PlayerPrefs.GetFloat("MouseSensitivity")));
        Assert.Equal("SENSITIVITY: 3.0", settings.sensitivityText.text);
    }

    /// <summary>
    /// One step after a play button, the cutscene is playing with audio track 0 unmuted and the
    /// menu music muted. The run then goes 0.1 s past CutsceneLength before checking the active
    /// build index.
    /// </summary>
    static void WaitForLevel(VideoPlayer cutscene, int buildIndex)
    {
        Engine.Step();
        Assert.True(cutscene.isPlaying && !cutscene.GetDirectAudioMute(0) && Object.FindObjectOfType<MainMenu>().musicAudioSource.mute);
        Engine.RunFor(CutsceneLength + 0.1f);
        Assert.Equal(buildIndex, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PlayButtonsPlayTheirCutsceneThenLoadTheirLevel()
    {
        Engine.Reset();
        Register();
        var menu = OpenMenu();
        menu.ShowPlayPanel1();
        // The first play of level 1 goes straight to the intro cutscene without asking, hides the
        // panel and the background video, and saves FirstPlayLevel1 as 1.
        menu.OnPlayButton1Clicked();
        Assert.False(menu.playPanel1.activeSelf || menu.videoPlayer.gameObject.activeSelf);
        WaitForLevel(menu.cutscene1stlevel, 2);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstPlayLevel1"));

        foreach (bool yes in new[] { true, false })
        {
            // Once FirstPlayLevel1 is saved, the same button shows the choice panel and the menu
            // stays loaded. Yes plays the intro and No plays the level cutscene, and either one
            // leads to Level1.
            menu = OpenMenu();
            menu.OnPlayButton1Clicked();
            Assert.True(menu.cutsceneChoicePanel.activeSelf);
            Engine.Step();
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            (yes ? menu.yesButton : menu.noButton).onClick.Invoke();
            Assert.False(menu.cutsceneChoicePanel.activeSelf);
            WaitForLevel(yes ? menu.cutscene1stlevel : menu.cutsceneforlevel, 2);
        }

        // Levels 2 to 7 play the level cutscene without asking and load build index i + 1; for
        // example, button 4 loads index 5.
        for (int i = 2; i <= 7; i++)
        {
            menu = OpenMenu();
            typeof(MainMenu).GetMethod($"OnPlayButton{i}Clicked").Invoke(menu, null);
            Assert.False(menu.cutscene1stlevel.gameObject.activeSelf);
            WaitForLevel(menu.cutsceneforlevel, i + 1);
        }

        // GameMode4 resets the stored player position to zero, so the earlier value (4, 5, 6) has
        // to be cleared.
        PlayerPositionManager.playerPosition = new Vector3(4, 5, 6);
        OpenMenu().OnPlayGameMode4Clicked();
        Engine.Step();
        Assert.Equal(("GameMode4", Vector3.zero), (SceneManager.GetActiveScene().name, PlayerPositionManager.playerPosition));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Four level buttons; eight rank badges, each with a sprite named Rank0 to Rank7; a spawn
    /// point at (40, 50, 0) next to a null slot; and a resetter with its own Yes and No buttons.
    /// </summary>
    static void BuildLevelSelect()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        levels.levelButtons = Enumerable.Range(1, 4).Select(i => Child(canvas, "Level" + i).AddComponent<Button>()).ToArray();
        levels.rankSprites = Enumerable.Range(0, 8).Select(r =>
        {
            var badge = Child(canvas, "Rank" + r).AddComponent<Image>();
            badge.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            badge.sprite.name = "Rank" + r;
            return badge;
        }).ToArray();
        levels.spawnPoints = new[] { Child(canvas, "Spot1").transform, null };
        levels.spawnPoints[0].position = new Vector3(40, 50, 0);
        var reset = new GameObject("ProgressResetter").AddComponent<ProgressResetter>();
        reset.confirmationPanel = Child(canvas, "Confirm");
        reset.yesButton = Child(reset.confirmationPanel, "Yes").AddComponent<Button>();
        reset.noButton = Child(reset.confirmationPanel, "No").AddComponent<Button>();
    }

    static LevelManager OpenLevelSelect()
    {
        Engine.LoadScene("LevelSelect");
        Engine.Step();
        return Object.FindObjectOfType<LevelManager>();
    }

    [Fact]
    public void LevelSelectUnlocksLevelsAndShowsEachLevelsBestRank()
    {
        Engine.Reset();
        // Only LevelSelect and Level1 to Level3 are registered here.
        Engine.AddScene("Splash", () => { });
        Engine.AddScene("LevelSelect", BuildLevelSelect);
        for (int i = 1; i <= 3; i++) Engine.AddScene("Level" + i, () => { });
        var levels = OpenLevelSelect();
        // Opening the select screen saves rank 7 for level 1. Only that level's button is usable,
        // and its badge shows Rank7, keeps its aspect ratio and moves to the first spawn point.
        Assert.Equal(7, PlayerPrefs.GetInt("Level1Rank"));
        Assert.Equal(new[] { true, false, false, false }, levels.levelButtons.Select(b => b.interactable));
        Assert.Equal(("Rank7", true, new Vector3(40, 50, 0)), (levels.rankSprites[0].sprite.name, levels.rankSprites[0].preserveAspect, levels.rankSprites[0].transform.position));
        // The second badge is hidden before any result is saved for it.
        Assert.False(levels.rankSprites[1].gameObject.activeSelf);

        // The asserts tie argument 2 to Level1Rank, and argument 3 to Level2Rank and
        // Level3Completed. For argument 2, the later 5 does not replace the earlier 3. The call
        // with 1 matches no level key and logs an error ending in ": 1".
        levels.SaveLevelResult(2, 3);
        levels.SaveLevelResult(2, 5);
        levels.SaveLevelResult(3, 0);
        levels.SaveLevelResult(1, 0);
        Assert.Contains(Engine.Log, l => l.StartsWith("Error: ") && l.EndsWith(": 1"));
        Assert.Equal((3, 0, 7), (PlayerPrefs.GetInt("Level1Rank"), PlayerPrefs.GetInt("Level2Rank"), PlayerPrefs.GetInt("Level3Rank")));
        Assert.Equal(1, PlayerPrefs.GetInt("Level3Completed"));

        // After reopening, three buttons are usable and the first three badges show the saved
        // ranks 3, 0 and 7, while the fourth badge stays hidden.
        levels = OpenLevelSelect();
        Assert.Equal(new[] { true, true, true, false }, levels.levelButtons.Select(b => b.interactable));
        Assert.Equal(new[] { "Rank3", "Rank0", "Rank7" }, levels.rankSprites.Take(3).Select(r => r.sprite.name));
        Assert.False(levels.rankSprites[3].gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ResetProgressAsksThenWipesSavesAndReloads()
    {
        Engine.Reset();
        Engine.AddScene("LevelSelect", BuildLevelSelect);
        Engine.AddScene("Level1", () => { });
        // A completed level is saved beforehand so that the wipe can be seen.
        PlayerPrefs.SetInt("Level2Completed", 1);
        var levels = OpenLevelSelect();
        var reset = Object.FindObjectOfType<ProgressResetter>();
        Assert.False(reset.confirmationPanel.activeSelf);
        reset.ShowConfirmationPanel();
        // No hides the panel and leaves the saves untouched.
        reset.noButton.onClick.Invoke();
        Assert.False(reset.confirmationPanel.activeSelf);
        Assert.True(PlayerPrefs.HasKey("Level2Completed"));

        reset.ShowConfirmationPanel();
        // Yes deletes the saved keys at once. The reload takes two steps, after which the old
        // LevelManager counts as destroyed and the new one has level 2 locked again.
        reset.yesButton.onClick.Invoke();
        Assert.False(PlayerPrefs.HasKey("Level2Completed"));
        Engine.Step(2);
        Assert.False(levels);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.False(Object.FindObjectOfType<LevelManager>().levelButtons[1].interactable);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SceneButtonsLoadTheirScenesAndEachShowsItsCanvas()
    {
        Engine.Reset();
        Register();
        OpenMenu();
        // Two steps pass before SampleScene is active; there, UIManager shows the sample canvas
        // and hides the main-menu one.
        Object.FindObjectOfType<LoadSceneOnClick>().LoadSampleScene();
        Engine.Step(2);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        var ui = Object.FindObjectOfType<UIManager>();
        Assert.Equal((false, true), (ui.mainMenuCanvas.activeSelf, ui.sampleSceneCanvas.activeSelf));

        // SceneController and MainMenuManager are created on the spot with no fields set.
        // LoadMainMenu is given two steps, and each LoadSampleScene call is given one.
        new GameObject("Buttons").AddComponent<SceneController>().LoadMainMenu();
        Engine.Step(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Object.FindObjectOfType<UIManager>().mainMenuCanvas.activeSelf);
        new GameObject("Buttons").AddComponent<SceneController>().LoadSampleScene();
        Engine.Step();
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Engine.LoadScene("MainMenu");
        new GameObject("Manager").AddComponent<MainMenuManager>().LoadSampleScene();
        Engine.Step();
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
