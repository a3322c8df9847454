/*
 * Builds the level scene a player test runs in. Load resets the engine, registers three scenes and
 * loads Level1, whose builder calls Build and then the caller's hook. Build lays the sand ground,
 * a canvas with the HUD and settings panels, the weapon objects, the player body with
 * PlayerMovement from SceneParts, a separate camera holder with the look camera, and a gun holder
 * tied to that camera. The public fields keep the pieces tests read or drive, and they are filled
 * only once the Level1 builder has run.
 */
using System;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

// The player of a level scene, wired as the Inspector wires it: body, camera, HUD, pause menu and settings.
public class PlayerRig
{
    public PlayerMovement player;
    public Rigidbody body;
    public Transform orientation, cameraPos, cameraHolder, gun, gunHolder;
    public CameraPlayer look;
    public GameSettings settings;
    public WeaponManager weapons;
    public Image stamina;
    public Button resume, mainMenu, openSettings, settingsBack;
    public GameObject canvas;

    // Registers Splash, MainMenu and Level1 (the rig plus what `more` adds), loads Level1 and runs its Start.
    public static PlayerRig Load(Action<PlayerRig> more = null)
    {
        var rig = new PlayerRig();
        Engine.Reset();
        Engine.AddScene("Splash", () => { });
        Engine.AddScene("MainMenu", () => { });
        // The hook runs after Build, so it can read every field and add objects to the same scene
        // before that scene's Start.
        Engine.AddScene("Level1", () => { rig.Build(); more?.Invoke(rig); });
        Engine.LoadScene("Level1");
        // One step lets the loaded scene's components run Start before the rig is returned.
        Engine.Step();
        return rig;
    }

    void Build()
    {
        // The box's top sits at y 0 (centre −0.5, height 1), under the player placed at y 1.
        Ground(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)).tag = "Sand";

        canvas = Child(null, "MainCanvas", typeof(RectTransform));
        var hud = Child(canvas, "HUD");
        var ui = hud.AddComponent<PlayerUIManager>();
        ui.hpBarFill = Child(hud, "HpBar").AddComponent<Image>();
        stamina = ui.staminaBarFill = Child(hud, "StaminaBar").AddComponent<Image>();
        stamina.fillAmount = 1f;

        settings = Child(null, "GameSettings").AddComponent<GameSettings>();
        settings.graphicsPanel = Child(canvas, "GraphicsPanel");
        settings.controlsPanel = Child(canvas, "ControlsPanel");
        settings.soundPanel = Child(canvas, "SoundPanel");
        settings.aboutNPCsPanel = Child(canvas, "AboutNPCsPanel");
        settings.HUDPanel = Child(canvas, "HUDPanel");
        settings.otherPanel = Child(canvas, "OtherPanel");

        weapons = Child(null, "WeaponManager").AddComponent<WeaponManager>();
        weapons.weapon1 = Child(null, "Revolver", typeof(Animator));
        weapons.weapon2 = Child(null, "Shotgun", typeof(Animator));
        weapons.weapon3 = Child(null, "Scythe", typeof(Animator));
        weapons.weapon1mod1part1 = Child(null, "Mod1", typeof(Animator));
        weapons.weapon1mod1part2 = Child(null, "Mod2", typeof(Animator));
        weapons.weaponSelectionPanel = Child(canvas, "WeaponSelection");

        var playerObject = new GameObject("Player");
        playerObject.tag = "Player";
        playerObject.transform.position = new Vector3(0, 1, 0);
        body = playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<CapsuleCollider>();
        playerObject.AddComponent<AudioSource>();
        player = Movement(playerObject, 5, canvas);
        orientation = player.orientation;
        cameraPos = Child(playerObject, "CameraPos").transform;
        cameraPos.localPosition = new Vector3(0, 0.658f, 0);
        player.moveSpeed = 7;
        player.cameraTransform = cameraPos;
        // 26460 samples at 44100 Hz make a 0.6 s mono clip.
        player.sandStepSound = AudioClip.Create("SandStep", 26460, 1, 44100, false);
        player.gameSettings = settings;
        player.weaponManager = weapons;
        (resume, mainMenu, openSettings, settingsBack) = (player.resumeButton, player.mainMenuButton, player.settingsButton, player.settingsExitButton);

        // One object is the settings panel for both PlayerMovement and GameSettings, so opening it
        // from the pause menu and closing it from settings act on the same panel.
        var settingsPanel = settings.settingsPanel = player.SettingsPanel;
        settings.sensitivitySlider = Child(settingsPanel, "Sensitivity").AddComponent<Slider>();
        settings.sensitivityText = Child(settingsPanel, "SensitivityText").AddComponent<TextMeshProUGUI>();
        settings.FPSTypeOptions = new[] { Child(settingsPanel, "FPS60"), Child(settingsPanel, "FPS144") };
        settings.resolutionTypeOptions = new[] { Child(settingsPanel, "1920x1080") };

        cameraHolder = new GameObject("CameraHolder").transform;
        // The camera holder is a root object, not a child of the player; photo mode moves it, and
        // the photo test expects it back at this height afterwards.
        cameraHolder.position = new Vector3(0, 0.24f, 0);
        var cam = Child(cameraHolder.gameObject, "Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = cameraPos.position;
        look = cam.AddComponent<CameraPlayer>();
        look.orientation = orientation;
        // MoveCamera is given cameraPos; the walking test expects the camera to end within 0.05 of
        // cameraPos horizontally.
        cam.AddComponent<MoveCamera>().cameraPosition = cameraPos;

        var holder = new GameObject("GunHolder");
        holder.AddComponent<GunPositionController>().cameraTransform = cam.transform;
        gunHolder = holder.transform;
        // The gun is a WeaponSway child of the holder; the walking test checks its local offset
        // after mouse movement.
        gun = Child(holder, "Gun", typeof(WeaponSway)).transform;
    }
}
