using System;
using UnityEngine;
using UnityEngine.UI;

// The pieces every test scene builder shares: children, the ground and the player's PlayerMovement.
public static class SceneParts
{
    // A new object with these components under `parent` (at the root when it is null).
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = Child(parent, name);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Ground(Vector3 centre, Vector3 size)
    {
        var ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("whatIsGround");
        ground.transform.position = centre;
        ground.AddComponent<BoxCollider>().size = size;
        return ground;
    }

    // PlayerMovement as the level prefab wires it: the ground check, the orientation child, and the pause
    // menu under `canvas`: its panel with three buttons, the settings panel with its back button, the tab interface.
    public static PlayerMovement Movement(GameObject player, float jumpForce, GameObject canvas)
    {
        var movement = player.AddComponent<PlayerMovement>();
        movement.playerHeight = 2f;
        movement.groundDrag = 5f;
        movement.jumpForce = jumpForce;
        movement.airMultiplier = 0.4f;
        movement.whatIsGround = LayerMask.GetMask("whatIsGround");
        movement.orientation = Child(player, "Orientation").transform;
        movement.playerBody = player.transform;
        var pause = movement.MainPanel = Child(canvas, "PausePanel", typeof(RectTransform));
        movement.SettingsPanel = Child(canvas, "SettingsPanel", typeof(RectTransform));
        movement.tabInterface = Child(canvas, "TabInterface", typeof(RectTransform));
        movement.resumeButton = Child(pause, "Resume").AddComponent<Button>();
        movement.mainMenuButton = Child(pause, "MainMenu").AddComponent<Button>();
        movement.settingsButton = Child(pause, "Settings").AddComponent<Button>();
        movement.settingsExitButton = Child(movement.SettingsPanel, "Back").AddComponent<Button>();
        return movement;
    }
}
