/*
 * Builds the two scenes Program loads, Splash first and MainMenu second, as Engine.AddScene
 * registers them in that order. Each builder creates named objects and hands their components to
 * the game's scripts. Program finds several of these objects by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using StandIn;

// The game's first scenes as the Unity player would load them, wired as the Inspector wires them.
public static class Scenes
{
    public const float IntroVideoLength = 3f;

    public static void Register()
    {
        Engine.AddScene("Splash", BuildSplash);
        Engine.AddScene("MainMenu", BuildMainMenu);
    }

    public static void BuildSplash()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // Program.Show reports the content warning while an object named "Warning" exists.
        var warning = new GameObject("Warning", typeof(RectTransform));
        warning.transform.SetParent(canvas.transform, false);
        var warningGroup = warning.AddComponent<CanvasGroup>();
        var text = new GameObject("WarningText");
        text.transform.SetParent(warning.transform, false);
        var warningText = text.AddComponent<TextMeshProUGUI>();

        var splash = new GameObject("SplashScreen");
        var video = splash.AddComponent<VideoPlayer>();
        video.clip = new VideoClip("Intro", IntroVideoLength);
        var screen = splash.AddComponent<SplashScreen>();
        // SplashScreen gets the warning's CanvasGroup and text here, not by searching for them.
        screen.warningCanvas = warningGroup;
        screen.warningText = warningText;
    }

    public static void BuildMainMenu()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // Program.Show looks for "KeyInputPanel" and "MainMenuPanel" by name, so renaming them
        // changes what it reports.
        var keyPanel = new GameObject("KeyInputPanel", typeof(RectTransform));
        keyPanel.transform.SetParent(canvas.transform, false);
        // Program.Submit finds "KeyField" and "SubmitButton" by name, fills the field, then clicks
        // the button.
        var field = new GameObject("KeyField");
        field.transform.SetParent(keyPanel.transform, false);
        var input = field.AddComponent<InputField>();
        var submit = new GameObject("SubmitButton");
        submit.transform.SetParent(keyPanel.transform, false);
        var button = submit.AddComponent<Button>();

        var menuPanel = new GameObject("MainMenuPanel", typeof(RectTransform));
        menuPanel.transform.SetParent(canvas.transform, false);

        var auth = new GameObject("Authorization");
        var authorization = auth.AddComponent<Authorization>();
        authorization.keyInputPanel = keyPanel;
        authorization.mainMenuPanel = menuPanel;
        var keyInput = auth.AddComponent<KeyInputUI>();
        keyInput.inputField = input;
        keyInput.authorization = authorization;
        // A runtime listener, so clicking the button calls OnSubmitKey after Submit has set the
        // field's text.
        button.onClick.AddListener(keyInput.OnSubmitKey);
    }
}
