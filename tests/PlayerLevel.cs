using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using StandIn;

// A level as the game's level scenes hold the player: HUD, weapons, death video, perks and the restart counter.
public static class PlayerLevel
{
    public static void Register()
    {
        Engine.AddScene("Boot", null);
        Engine.AddScene("MainMenu", null);
        Engine.AddScene("Level1", Build);
        Engine.AddScene("Level2", Build);
    }

    static GameObject Child(string name, Transform parent, params System.Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Weapon(string name, Transform parent)
    {
        var go = Child(name, parent);
        go.AddComponent<Animator>();
        return go;
    }

    public static void Build()
    {
        var ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("whatIsGround");
        ground.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 50f);
        new GameObject("RestartCounter").AddComponent<RestartCounter>();

        var hud = new GameObject("HUD", typeof(RectTransform));
        hud.AddComponent<Canvas>();
        var damage = Child("DamageEffect", hud.transform, typeof(Image)).AddComponent<CanvasGroup>();
        var lastStandEffect = Child("LastStandEffect", hud.transform, typeof(Image)).AddComponent<CanvasGroup>();
        var secondWindEffect = Child("SecondWindEffect", hud.transform, typeof(Image)).AddComponent<CanvasGroup>();
        lastStandEffect.alpha = secondWindEffect.alpha = 0f;
        var kills = Child("KillCounter", hud.transform).AddComponent<TextMeshProUGUI>();
        var killCounter = kills.gameObject.AddComponent<KillCounter>();
        killCounter.killCountText = kills;
        var beerMessage = Child("BeerMessage", hud.transform).AddComponent<TextMeshProUGUI>();
        var pause = Child("PausePanel", hud.transform, typeof(RectTransform));

        var video = new GameObject("DeathVideo").AddComponent<VideoPlayer>();
        video.playOnAwake = false;
        video.clip = new VideoClip("Death", 4.0);

        var player = new GameObject("Player");
        player.transform.position = new Vector3(0f, 1.5f, 0f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<AudioSource>();
        var orientation = Child("Orientation", player.transform);
        var cam = Child("Main Camera", player.transform);
        cam.tag = "MainCamera";
        var camera = cam.AddComponent<Camera>();
        var beerObject = Child("BeerBottle", cam.transform);

        var weapons = player.AddComponent<WeaponManager>();
        weapons.weapon1 = Weapon("Revolver", cam.transform);
        weapons.weapon2 = Weapon("Shotgun", cam.transform);
        weapons.weapon3 = Weapon("Scythe", cam.transform);
        weapons.weapon1mod1part1 = Weapon("RevolverMod1", cam.transform);
        weapons.weapon1mod1part2 = Weapon("RevolverMod2", cam.transform);
        weapons.weaponSelectionPanel = Child("WeaponSelection", hud.transform, typeof(RectTransform));
        weapons.unlockMessageText = Child("UnlockMessage", hud.transform).AddComponent<TextMeshProUGUI>();
        player.AddComponent<Animator>();
        player.AddComponent<GunAnimatorController>();
        weapons.gunController = player.AddComponent<GunController>();

        var move = player.AddComponent<PlayerMovement>();
        move.orientation = orientation.transform;
        move.cameraTransform = cam.transform;
        move.playerBody = player.transform;
        move.playerHeight = 2f;
        move.groundDrag = 5f;
        move.jumpForce = 8f;
        move.airMultiplier = 0.4f;
        move.whatIsGround = LayerMask.GetMask("whatIsGround");
        move.weaponManager = weapons;
        move.MainPanel = pause;
        move.SettingsPanel = Child("SettingsPanel", hud.transform, typeof(RectTransform));
        move.tabInterface = Child("Tab", hud.transform, typeof(RectTransform));
        move.resumeButton = Child("Resume", pause.transform).AddComponent<Button>();
        move.mainMenuButton = Child("MainMenu", pause.transform).AddComponent<Button>();
        move.settingsButton = Child("Settings", pause.transform).AddComponent<Button>();
        move.settingsExitButton = Child("SettingsBack", pause.transform).AddComponent<Button>();

        var hp = player.AddComponent<PlayerHp>();
        hp.deathVideo = video;
        hp.damageSound = AudioClip.Create("Hurt", 22050, 1, 44100, false);
        hp.hpBar = Child("HpBar", hud.transform).AddComponent<Image>();
        hp.staminaBar = Child("StaminaBar", hud.transform).AddComponent<Image>();
        hp.damageEffect = damage;
        hp.crosshair = Child("Crosshair", hud.transform, typeof(RectTransform));
        hp.revolverbar = Child("RevolverBar", hud.transform, typeof(RectTransform));
        hp.speedruntab = Child("SpeedrunTab", hud.transform, typeof(RectTransform));
        hp.revolver = weapons.weapon1;
        hp.shotgun = weapons.weapon2;
        hp.skythe = weapons.weapon3;
        hp.revolvermodificator1 = weapons.weapon1mod1part1;
        hp.revolvermodificator11 = weapons.weapon1mod1part2;

        player.AddComponent<LastStand>().screenEffectPrefab = lastStandEffect;
        var secondWind = player.AddComponent<SecondWind>();
        secondWind.screenEffectPrefab = secondWindEffect;
        secondWind.killCounter = killCounter;
        var beer = player.AddComponent<Beer>();
        beer.beerObject = beerObject;
        beer.messageTMP = beerMessage;
        beer.playerAnimator = player.GetComponent<Animator>();
        beer.killCounter = killCounter;
        beer.playerCamera = camera;
        beer.healAmount = 30;
    }
}
