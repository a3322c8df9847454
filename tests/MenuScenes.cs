using System.Linq;
using PSXShaderKit;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// The menu and level scenes as the Unity player would load them, wired as the Inspector wires them.
public static class MenuScenes
{
    /// <summary>
    /// Length in seconds of both cutscene clips; the tests wait this long plus a margin before
    /// checking that the level has loaded.
    /// </summary>
    public const float CutsceneLength = 2f;

    // Menu objects are UI objects.
    public static GameObject Child(GameObject parent, string name) => SceneParts.Child(parent, name, typeof(RectTransform));

    /// <summary>
    /// Makes count children named name0 to name(count-1); for example Children(canvas, "FPS", 6)
    /// gives FPS0 to FPS5.
    /// </summary>
    static GameObject[] Children(GameObject parent, string name, int count) =>
        Enumerable.Range(0, count).Select(i => Child(parent, name + i)).ToArray();

    /// <summary>
    /// Cutscenes do not start by themselves because playOnAwake is off, so MainMenu has to play
    /// them; each clip runs CutsceneLength seconds.
    /// </summary>
    static VideoPlayer Cutscene(string name)
    {
        var video = new GameObject(name).AddComponent<VideoPlayer>();
        video.playOnAwake = false;
        video.clip = new VideoClip(name, CutsceneLength);
        return video;
    }

    // The main menu: every panel and button object wired into MainMenu, the cutscenes, the music, the
    // scene canvases, a tooltip, a scroll view, and a camera carrying the PSX effects.
    public static void BuildMenu()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        // Every public GameObject field, panels and buttons alike, gets its own child named after
        // the field, so none of them is left null. This loop must run before the assignments
        // below, because the Yes and No buttons are created under cutsceneChoicePanel, which it
        // sets.
        foreach (var field in typeof(MainMenu).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(menu, Child(canvas, field.Name));
        // The second logo slot holds null; the tests read only the first logo.
        menu.tortenorLogos = new[] { Child(canvas, "Logo"), null };
        menu.graphicTypeOptions = Children(canvas, "Graphic", 3);
        menu.FPSTypeOptions = Children(canvas, "FPS", 6);
        menu.resolutionTypeOptions = Children(canvas, "Resolution", 4);
        menu.sensitivitySlider = Child(canvas, "Sensitivity").AddComponent<Slider>();
        menu.sensitivityText = Child(canvas, "SensitivityText").AddComponent<TextMeshProUGUI>();
        // Yes and No sit inside the cutscene choice panel, so hiding that panel also hides both
        // buttons.
        menu.yesButton = Child(menu.cutsceneChoicePanel, "Yes").AddComponent<Button>();
        menu.noButton = Child(menu.cutsceneChoicePanel, "No").AddComponent<Button>();
        // This object is found only through its tag; no field stores a reference to it.
        Child(canvas, "Whisper").tag = "WhisperingTextTag";
        menu.videoPlayer = new GameObject("Background").AddComponent<VideoPlayer>();
        menu.videoPlayer.clip = new VideoClip("Background", 30f);
        menu.videoPlayer.isLooping = true;
        menu.cutscene1stlevel = Cutscene("Intro");
        menu.cutsceneforlevel = Cutscene("LevelCutscene");
        menu.musicAudioSource = new GameObject("Music").AddComponent<AudioSource>();
        // 44100 * 60 samples at 44100 Hz on 2 channels make a 60-second stereo theme.
        menu.musicAudioSource.clip = AudioClip.Create("Theme", 44100 * 60, 2, 44100, false);

        var ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.mainMenuCanvas = Child(canvas, "MainMenuCanvas");
        ui.sampleSceneCanvas = Child(canvas, "SampleSceneCanvas");
        var tooltip = canvas.AddComponent<TooltipController>();
        tooltip.tooltipCanvas = Child(canvas, "Tooltip").AddComponent<CanvasGroup>();
        tooltip.textsToHide = new[] { Child(canvas, "Hint").AddComponent<TextMeshProUGUI>(), null };
        var scroll = Child(canvas, "Scroll").AddComponent<ScrollRect>();
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(100, 100);
        // A content 300 high inside a viewport 100 high gives the scroll view room to move, which
        // the ScrollLimiter test relies on.
        scroll.content = Child(scroll.gameObject, "Content").GetComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(100, 300);
        canvas.AddComponent<ScrollLimiter>().scrollRect = scroll;
        new GameObject("OpenSampleScene").AddComponent<LoadSceneOnClick>();

        Camera();
        new GameObject("GraphicsManager").AddComponent<GraphicsManager>();
    }

    /// <summary>
    /// The camera object is tagged MainCamera and carries both PSX components; callers get back its
    /// Camera component.
    /// </summary>
    public static Camera Camera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<PSXPostProcessEffect>();
        camera.AddComponent<PSXShaderManager>();
        return camera.AddComponent<Camera>();
    }

    // A level as the menu loads it: it re-applies the saved display settings and has its own settings menu.
    public static void BuildLevel()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // ApplySettings and ApplyResolution share one object; the settings test expects the saved
        // frame rate and resolution to be back in effect two frames after the level loads.
        new GameObject("Settings").AddComponent<ApplySettings>().gameObject.AddComponent<ApplyResolution>();
        var settings = new GameObject("GameSettings").AddComponent<GameSettings>();
        foreach (var field in typeof(GameSettings).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(settings, Child(canvas, field.Name));
        settings.sensitivitySlider = Child(canvas, "Sensitivity").AddComponent<Slider>();
        settings.sensitivityText = Child(canvas, "SensitivityText").AddComponent<TextMeshProUGUI>();
        Camera();
        new GameObject("GraphicsManager").AddComponent<GraphicsManager>();
    }

    public static void Register()
    {
        Engine.AddScene("Splash", () => { });
        Engine.AddScene("MainMenu", BuildMenu);
        // Level1 to Level7 all use the same builder and differ only in name and registration
        // order.
        for (int i = 1; i <= 7; i++) Engine.AddScene("Level" + i, BuildLevel);
        Engine.AddScene("GameMode4", BuildLevel);
        // SampleScene reuses the menu builder, so it also has a UIManager, which there shows the
        // sample-scene canvas instead of the main-menu one.
        Engine.AddScene("SampleScene", BuildMenu);
    }
}
