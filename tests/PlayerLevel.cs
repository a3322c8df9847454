/*
 * Builds a level holding a fully wired player and registers it as Level1 and Level2; Boot and
 * MainMenu are registered with a null builder. Build creates the ground, a restart counter, a HUD
 * canvas of effect groups, bars and texts, a death video, and the player with its camera, weapons
 * and scripts, then links them all by direct field assignment. WeaponManager and PlayerHp receive
 * the same weapon objects, and SecondWind and Beer share one KillCounter, so those scripts act on
 * the same objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using StandIn;
using static SceneParts;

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

    public static void Build()
    {
        // A 50 by 50 floor at the origin, below the player's start at height 1.5.
        Ground(Vector3.zero, new Vector3(50f, 1f, 50f));
        new GameObject("RestartCounter").AddComponent<RestartCounter>();

        var hud = new GameObject("HUD", typeof(RectTransform));
        hud.AddComponent<Canvas>();
        var damage = Child(hud, "DamageEffect", typeof(Image)).AddComponent<CanvasGroup>();
        var lastStandEffect = Child(hud, "LastStandEffect", typeof(Image)).AddComponent<CanvasGroup>();
        var secondWindEffect = Child(hud, "SecondWindEffect", typeof(Image)).AddComponent<CanvasGroup>();
        // The two perk overlays start invisible; the damage overlay keeps the alpha it was created
        // with.
        lastStandEffect.alpha = secondWindEffect.alpha = 0f;
        var kills = Child(hud, "KillCounter").AddComponent<TextMeshProUGUI>();
        var killCounter = kills.gameObject.AddComponent<KillCounter>();
        killCounter.killCountText = kills;
        var beerMessage = Child(hud, "BeerMessage").AddComponent<TextMeshProUGUI>();

        // The death video does not play on awake and is handed to PlayerHp below; its clip lasts 4
        // seconds.
        var video = new GameObject("DeathVideo").AddComponent<VideoPlayer>();
        video.playOnAwake = false;
        video.clip = new VideoClip("Death", 4.0);

        var player = new GameObject("Player");
        player.transform.position = new Vector3(0f, 1.5f, 0f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<AudioSource>();
        // The camera is a child of the player and is tagged MainCamera; the weapons and the beer
        // bottle are created beneath it.
        var cam = Child(player, "Main Camera");
        cam.tag = "MainCamera";
        var camera = cam.AddComponent<Camera>();
        var beerObject = Child(cam, "BeerBottle");

        var weapons = player.AddComponent<WeaponManager>();
        weapons.weapon1 = Child(cam, "Revolver", typeof(Animator));
        weapons.weapon2 = Child(cam, "Shotgun", typeof(Animator));
        weapons.weapon3 = Child(cam, "Scythe", typeof(Animator));
        weapons.weapon1mod1part1 = Child(cam, "RevolverMod1", typeof(Animator));
        weapons.weapon1mod1part2 = Child(cam, "RevolverMod2", typeof(Animator));
        weapons.weaponSelectionPanel = Child(hud, "WeaponSelection", typeof(RectTransform));
        weapons.unlockMessageText = Child(hud, "UnlockMessage").AddComponent<TextMeshProUGUI>();
        player.AddComponent<Animator>();
        player.AddComponent<GunAnimatorController>();
        weapons.gunController = player.AddComponent<GunController>();

        // Movement comes from SceneParts and is given 8 and the HUD; its camera and weapon manager
        // fields are set afterwards.
        var move = Movement(player, 8f, hud);
        move.cameraTransform = cam.transform;
        move.weaponManager = weapons;

        var hp = player.AddComponent<PlayerHp>();
        hp.deathVideo = video;
        // 22050 mono samples at 44100 Hz give a half-second hurt sound.
        hp.damageSound = AudioClip.Create("Hurt", 22050, 1, 44100, false);
        hp.hpBar = Child(hud, "HpBar").AddComponent<Image>();
        hp.staminaBar = Child(hud, "StaminaBar").AddComponent<Image>();
        hp.damageEffect = damage;
        hp.crosshair = Child(hud, "Crosshair", typeof(RectTransform));
        hp.revolverbar = Child(hud, "RevolverBar", typeof(RectTransform));
        hp.speedruntab = Child(hud, "SpeedrunTab", typeof(RectTransform));
        // PlayerHp gets the same weapon objects that WeaponManager holds, not new ones.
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
        // Finds the Animator added to the player earlier; it has to be added before this line, or
        // the field would be null.
        beer.playerAnimator = player.GetComponent<Animator>();
        beer.killCounter = killCounter;
        beer.playerCamera = camera;
        // The heal amount is set to 30 for this level.
        beer.healAmount = 30;
    }
}
