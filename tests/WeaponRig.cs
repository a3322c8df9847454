/*
 * Builds the level scene that the weapon tests share: a player with a camera, a canvas with the
 * muzzle flash and weapon menu, the revolver, its two mod parts, the shotgun, the scythe, a hidden
 * foot, and the WeaponManager wired to them. Load resets Engine, makes the bullet prefabs,
 * registers Level so that Build and any extras run each time it loads, and steps one frame so that
 * Start has run. Enemy makes guards that do not chase the player, and Health reads the health
 * field of each enemy type under one call.
 */
using System;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

// The player's weapons as a level scene holds them: WeaponManager on the player, the revolver, its two
// mod parts, the shotgun and the scythe under the camera, with their Animators, controllers, flashes,
// sounds and bullet prefabs.
public class WeaponRig
{
    /// <summary>
    /// Filled by Build; since the scene builder calls Build on this same instance, each reload of
    /// Level replaces these with the new objects.
    /// </summary>
    public GameObject player, camera, weapon1, part1, part2, weapon2, weapon3, foot;
    public WeaponManager manager;
    public Image flash;
    public GameObject revolverBullet, pellet;

    /// <summary>
    /// extras runs inside the scene builder after Build, so the objects it creates belong to Level
    /// and are made again on every reload.
    /// </summary>
    public static WeaponRig Load(Action<WeaponRig> extras = null)
    {
        Engine.Reset();
        var rig = new WeaponRig();
        rig.revolverBullet = Engine.Prefab("BulletForRevolver1", b =>
        {
            b.AddComponent<SphereCollider>().isTrigger = true;
            b.GetComponent<SphereCollider>().radius = 0.1f;
            b.AddComponent<Rigidbody>().useGravity = false;
            b.AddComponent<BulletForRevolver1>();
        });
        // The pellet is kinematic and given its own speed of 20, while the revolver bullet is a
        // dynamic body without gravity.
        rig.pellet = Engine.Prefab("Pellet", b =>
        {
            b.AddComponent<SphereCollider>().isTrigger = true;
            b.GetComponent<SphereCollider>().radius = 0.1f;
            b.AddComponent<Rigidbody>().isKinematic = true;
            b.AddComponent<BulletShotgun>().speed = 20f;
        });
        Engine.AddScene("Level", () => { rig.Build(); extras?.Invoke(rig); });
        Engine.LoadScene("Level");
        // One frame so that every component's Start has run before the test acts.
        Engine.Step();
        return rig;
    }

    /// <summary>
    /// One blank 4×4 sprite is enough for the flash to have something to show.
    /// </summary>
    static Sprite[] Flashes() => new[] { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    void Build()
    {
        // Tagged Player and without gravity, so the body stays where the tests place it until
        // something pushes it.
        player = new GameObject("Player") { tag = "Player" };
        var body = player.AddComponent<Rigidbody>();
        body.useGravity = false;
        player.AddComponent<CapsuleCollider>();
        // The camera sits 0.5 above the player; the kick test expects it back at exactly this
        // local position after its shake.
        camera = Child(player, "Main Camera", new Vector3(0, 0.5f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var audio = camera.AddComponent<AudioSource>();

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        flash = Child(canvas, "MuzzleFlash").AddComponent<Image>();
        var effect = Engine.Prefab("bulletEffectPrefab", e => e.AddComponent<ParticleSystem>());

        weapon1 = Child(camera, "Revolver", new Vector3(0.3f, -0.2f, 0.5f));
        weapon1.AddComponent<Animator>();
        weapon1.AddComponent<GunAnimatorController>();
        var gun = weapon1.AddComponent<GunController>();
        gun.bulletForRevolver1Prefab = revolverBullet;
        gun.bulletEffectPrefab = effect;
        // One muzzle, 1 in front of the camera, shared by the revolver and both mod parts.
        gun.bulletSpawnPoint = Child(camera, "Muzzle", new Vector3(0, 0, 1)).transform;
        gun.bulletSpeed = 20f;
        gun.muzzleFlashImage = flash;
        gun.flashes = Flashes();
        gun.gunAudioSource = audio;
        gun.singleShotSound = Clip("single");
        gun.burstShotSound = Clip("burst");

        part1 = Child(camera, "RevolverMod1Part1", new Vector3(-0.3f, -0.2f, 0.5f));
        part1.AddComponent<Animator>();
        part1.AddComponent<GunAnimatorControllerMod1part1>();
        var mod1 = part1.AddComponent<GunControllermod1part1>();
        mod1.revolvermodificator1 = part1;
        part2 = Child(camera, "RevolverMod1Part2", new Vector3(0.3f, -0.2f, 0.5f));
        part2.AddComponent<Animator>();
        part2.AddComponent<GunAnimatorControllerMod1part2>();
        var mod2 = part2.AddComponent<GunControllermod1part2>();
        mod2.revolvermodificator2 = part2;
        // Both mod parts share the revolver's bullet, muzzle, speed, flash image and audio source,
        // and only their animators and controllers differ.
        mod1.bulletPrefab = mod2.bulletPrefab = revolverBullet;
        mod1.bulletSpawnPoint = mod2.bulletSpawnPoint = gun.bulletSpawnPoint;
        mod1.bulletSpeed = mod2.bulletSpeed = 20f;
        mod1.muzzleFlashImage = mod2.muzzleFlashImage = flash;
        mod1.flashes = mod2.flashes = Flashes();
        mod1.gunAudioSource = mod2.gunAudioSource = audio;
        mod1.ShotSound = mod2.ShotSound = Clip("mod");

        // The hitscan shotgun shoots along its negative forward, so the model faces the camera.
        weapon2 = Child(camera, "Shotgun", new Vector3(0, 0, 0.5f));
        weapon2.transform.localRotation = Quaternion.Euler(0, 180, 0);
        weapon2.AddComponent<Animator>();
        weapon2.AddComponent<GunAnimatorController2>();
        var shotgun = weapon2.AddComponent<GunController2>();
        shotgun.muzzleFlashImage = flash;
        shotgun.flashes = Flashes();

        weapon3 = Child(camera, "Scythe", new Vector3(0, 0, 0.5f));
        weapon3.AddComponent<Animator>();
        weapon3.AddComponent<ScytheAnimatorController>();
        var scythe = weapon3.AddComponent<ScytheController>();
        scythe.attackPoint = Child(weapon3, "AttackPoint", new Vector3(0, 0, 1)).transform;
        // The scythe's box, 1 × 1 × 2, also serves as its parry zone.
        var blade = weapon3.AddComponent<BoxCollider>();
        blade.size = new Vector3(1, 1, 2);
        scythe.parryZone = blade;

        manager = player.AddComponent<WeaponManager>();
        manager.weapon1 = weapon1;
        manager.weapon1mod1part1 = part1;
        manager.weapon1mod1part2 = part2;
        manager.weapon2 = weapon2;
        manager.weapon3 = weapon3;
        manager.gunController = gun;
        manager.gunControllerMod1Part1 = mod1;
        manager.gunControllerMod1Part2 = mod2;
        manager.shotgun = shotgun;
        manager.scytheController = scythe;
        manager.weaponSelectionPanel = Child(canvas, "WeaponSelection");
        // Five icons under the selection panel, indexed from 0 to 4.
        manager.weaponIcons = new Image[5];
        for (int i = 0; i < 5; i++)
            manager.weaponIcons[i] = Child(manager.weaponSelectionPanel, "Icon" + i).AddComponent<Image>();
        manager.unlockMessageText = Child(canvas, "UnlockMessage").AddComponent<TextMeshProUGUI>();
        // The unlock message starts hidden so that the tests can see a pickup show it.
        manager.unlockMessageText.gameObject.SetActive(false);

        foot = Child(camera, "Foot", new Vector3(0, -1f, 1f));
        foot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        // The foot starts hidden, 1 below and 1 in front of the camera; the kick components show
        // it.
        foot.SetActive(false);
    }

    // An enemy standing guard (it does not go for the player) with the bones its Start looks for.
    public static T Enemy<T>(Vector3 at) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<Animator>();
        foreach (string bones in new[] { "Model.002", "Model.010", "Model.012" })
            Child(go, bones);
        T enemy = go.AddComponent<T>();
        // Vision range 0 keeps these types from seeing the player; SectarianV2 also gets attack
        // range 0. Other types are left as they come.
        switch (enemy)
        {
            case Skeleton s: s.visionRange = 0; break;
            case Sectarian s: s.visionRange = 0; break;
            case SectarianV2 s: s.visionRange = 0; s.attackRange = 0; break;
            case SandHangMan s: s.visionRange = 0; break;
            case Cowboy s: s.visionRange = 0; break;
            case CowboyMiniBoss s: s.visionRange = 0; break;
        }
        return enemy;
    }

    /// <summary>
    /// Each enemy type keeps its health in a field of its own name; any type not listed throws with
    /// the object's name.
    /// </summary>
    public static int Health(Component enemy) => enemy switch
    {
        EnemyHealth2 e => e.health,
        Fantom e => e.currentHealthFantom,
        Fantom2 e => e.currentHealthFantom,
        FlyingFantom e => e.currentHealth,
        Cowboy e => e.currentHealthCowboy,
        CowboyMiniBoss e => e.currentHealthCowboyMiniBoss,
        Skeleton e => e.currentHealthSkeleton,
        Sectarian e => e.currentHealthSectarian,
        SectarianV2 e => e.currentHealthSectarianv2,
        SandHangMan e => e.currentHealthSandHangMan,
        _ => throw new ArgumentException(enemy.name)
    };
}
