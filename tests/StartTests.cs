/*
 * Drives the splash scene and the main menu frame by frame through Engine and asserts what the
 * player sees: the frame rate, the intro video, the warning's fade in, hold and fade out, the jump
 * to MainMenu, and the key panel that keeps the menu hidden. Each test calls Engine.Reset and
 * Scenes.Register before loading its first scene.
 */
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class StartTests
{
    static CanvasGroup Warning() => Object.FindObjectOfType<SplashScreen>().warningCanvas;

    [Fact]
    public void SplashShowsTheWarningAfterTheVideoThenLoadsTheMenuWithTheSavedFps()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("TargetFPS", 60);
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Object.FindObjectOfType<VideoPlayer>().isPlaying);
        Assert.False(Warning().gameObject.activeSelf);

        // The warning is expected only once the whole intro has played; the extra 0.5 s is a
        // margin past the video's end.
        Engine.RunFor(Scenes.IntroVideoLength + 0.5f);
        CanvasGroup warning = Warning();
        Assert.True(warning.gameObject.activeSelf);
        Assert.Contains("VIOLENCE", Object.FindObjectOfType<SplashScreen>().warningText.text);
        // From here: fully shown within 1 s, already fading 4 s later, and MainMenu active 1.5 s
        // after that, about 6.5 s in all.
        Engine.RunFor(1f);
        Assert.Equal(1f, warning.alpha);
        Engine.RunFor(4f);
        Assert.True(warning.alpha < 1f);
        Engine.RunFor(1.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SpaceSkipsTheVideoAndAPressDuringTheWarningLoadsTheMenu()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Step(10);
        // No TargetFPS is set in this test, and 144 is the expected rate.
        Assert.Equal(144, Application.targetFrameRate);
        Engine.Tap(KeyCode.Space);
        Engine.Step();
        Assert.False(Object.FindObjectOfType<VideoPlayer>().isPlaying);
        Assert.True(Warning().gameObject.activeSelf);
        Engine.RunFor(1.2f);
        // A click 1.2 s into the warning cuts it short; two frames are enough for MainMenu to
        // load.
        Engine.Tap(KeyCode.Mouse0);
        Engine.Step(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    static void TypeKey(string key)
    {
        GameObject.Find("KeyField").GetComponent<InputField>().text = key;
        GameObject.Find("SubmitButton").GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void AWrongKeyIsRefusedTypedOrSaved()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        Engine.Step();
        var auth = Object.FindObjectOfType<Authorization>();
        Assert.True(auth.keyInputPanel.activeSelf);
        Assert.False(auth.mainMenuPanel.activeSelf);

        // A wrong key and an empty one both go through the submit button; neither may open the
        // menu or create auth.txt.
        TypeKey("not-a-key");
        TypeKey("");
        Engine.Step();
        Assert.True(auth.keyInputPanel.activeSelf);
        Assert.False(auth.mainMenuPanel.activeSelf);
        string keyFile = Application.persistentDataPath + "/auth.txt";
        Assert.False(File.Exists(keyFile));
        Assert.Contains("Неверный ключ!", Engine.Log);

        // A wrong key already saved in auth.txt must not unlock the menu on the next load either.
        File.WriteAllText(keyFile, "saved-wrong-key");
        Engine.LoadScene("MainMenu");
        Engine.Step();
        auth = Object.FindObjectOfType<Authorization>();
        Assert.True(auth.keyInputPanel.activeSelf);
        Assert.False(auth.mainMenuPanel.activeSelf);
    }
}
