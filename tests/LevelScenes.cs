using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Level objects as a level scene holds them: ground, the player, trigger volumes, UI texts.
public static class LevelScenes
{
    // Build list: 0 "Splash", 1 "MainMenu", then the levels from index 2.
    public static void Register(params Action[] levels)
    {
        Scenes.Register();
        for (int i = 0; i < levels.Length; i++)
            Engine.AddScene("Level" + (i + 1), levels[i]);
    }

    public static void Start(params Action[] levels)
    {
        Engine.Reset();
        Register(levels);
        Engine.LoadScene(2);
        Engine.Step();
    }

    public static GameObject Ground(Vector3 centre, Vector3 size)
    {
        var ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("whatIsGround");
        ground.transform.position = centre;
        ground.AddComponent<BoxCollider>().size = size;
        return ground;
    }

    // The level's floor: 20 wide, from z -50 to 50, its top at y 0.
    public static GameObject Floor() => Ground(new Vector3(0, -0.5f, 0), new Vector3(20, 1, 100));

    // The player as the level prefab holds it: tagged, a Rigidbody and a capsule, PlayerMovement wired
    // to its orientation, pause menu panels and buttons.
    public static PlayerMovement Player(Vector3 at, Transform parent = null)
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        player.transform.SetParent(parent, false);
        player.transform.position = at;
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        var movement = player.AddComponent<PlayerMovement>();
        movement.playerHeight = 2f;
        movement.groundDrag = 5f;
        movement.jumpForce = 6f;
        movement.airMultiplier = 0.4f;
        movement.whatIsGround = LayerMask.GetMask("whatIsGround");
        movement.orientation = new GameObject("Orientation").transform;
        movement.orientation.SetParent(player.transform, false);
        movement.MainPanel = new GameObject("PausePanel");
        movement.SettingsPanel = new GameObject("SettingsPanel");
        movement.tabInterface = new GameObject("TabInterface");
        movement.resumeButton = UiButton("Resume");
        movement.mainMenuButton = UiButton("PauseMainMenu");
        movement.settingsButton = UiButton("Settings");
        movement.settingsExitButton = UiButton("SettingsExit");
        return movement;
    }

    public static T Volume<T>(string name, Vector3 centre, Vector3 size) where T : Component
    {
        var volume = new GameObject(name);
        volume.transform.position = centre;
        var box = volume.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return volume.AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent = null)
    {
        var text = new GameObject(name);
        text.transform.SetParent(parent, false);
        return text.AddComponent<TextMeshProUGUI>();
    }

    public static Button UiButton(string name, Transform parent = null)
    {
        var button = new GameObject(name);
        button.transform.SetParent(parent, false);
        return button.AddComponent<Button>();
    }

    // Puts the player at a place, as walking or falling there would, and lets physics see it.
    public static void MoveTo(Component player, Vector3 position)
    {
        player.transform.position = position;
        Engine.Step(3);
    }
}
