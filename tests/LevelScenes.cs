using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneParts;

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

    // The level's floor: 20 wide, from z -50 to 50, its top at y 0.
    public static GameObject Floor() => Ground(new Vector3(0, -0.5f, 0), new Vector3(20, 1, 100));

    // The player as the level prefab holds it: tagged, a Rigidbody and a capsule, PlayerMovement wired
    // to its orientation, pause menu panels and buttons.
    public static PlayerMovement Player(Vector3 at)
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = at;
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        return Movement(player, 6f, null);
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

    public static TextMeshProUGUI Text(string name, Transform parent = null) => Child(parent?.gameObject, name).AddComponent<TextMeshProUGUI>();

    public static Button UiButton(string name, Transform parent = null) => Child(parent?.gameObject, name).AddComponent<Button>();

    // Puts the player at a place, as walking or falling there would, and lets physics see it.
    public static void MoveTo(Component player, Vector3 position)
    {
        player.transform.position = position;
        Engine.Step(3);
    }
}
