using System;
using UnityEngine;
using UnityEngine.UI;
using StandIn;

// The host's part for the game's start: registers the first scenes, loads scene 0 and runs frames.
// Standard input: a line "space" presses Space; any other line is typed into the key field and submitted.
public static class Program
{
    public static void Main()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.RunFor(1f);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "space") Engine.Tap(KeyCode.Space);
            else if (line.Length > 0) Submit(line);
            Engine.RunFor(1.5f);
            Show();
        }
        Engine.RunFor(1f);
        Show();
    }

    // What the screen shows now.
    static void Show()
    {
        string shown = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var video = UnityEngine.Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>();
        if (video != null && video.isPlaying) shown += ": intro video";
        var warning = GameObject.Find("Warning");
        if (warning != null) shown += ": content warning";
        if (GameObject.Find("KeyInputPanel") != null) shown += ": access-key prompt";
        if (GameObject.Find("MainMenuPanel") != null) shown += ": main menu";
        Console.WriteLine("[screen] " + shown);
    }

    static void Submit(string key)
    {
        var field = GameObject.Find("KeyField");
        if (field == null) { Console.WriteLine("(no key field in this scene)"); return; }
        field.GetComponent<InputField>().text = key;
        GameObject.Find("SubmitButton").GetComponent<Button>().onClick.Invoke();
    }
}
