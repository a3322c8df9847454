/*
 * Loads the weapon rig in Engine and plays the weapons through keys, mouse buttons and the scroll
 * wheel, then checks the scene: which weapon objects are active, how many bullets exist, the Hit
 * lines in the log and each enemy's health. Expected health is written as start minus damage, so
 * the numbers show each hit, and below zero is allowed. Wait times in the tests are set by the
 * weapons' cooldowns and delays, and every test ends with no exception raised.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Two frames by default give the weapon time to act on the key; a count of 1 checks what
    /// happens on the very frame of the press.
    /// </summary>
    static void Press(KeyCode key, int frames = 2)
    {
        Engine.Tap(key);
        Engine.Step(frames);
    }

    static GameObject Pickup<T>(WeaponRig rig, Vector3 at) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().isTrigger = true;
        var pickup = go.AddComponent<T>();
        // T must have a public instance field named player.
        typeof(T).GetField("player").SetValue(pickup, rig.player);
        return go;
    }

    [Fact]
    public void KeysWheelAndQSwitchOnlyToUnlockedWeaponsAndPickupsUnlockForGood()
    {
        GameObject shotgunPickup = null, scythePickup = null;
        var rig = WeaponRig.Load(r =>
        {
            shotgunPickup = Pickup<WeaponPickup2>(r, new Vector3(0, 0, 10));
            scythePickup = Pickup<WeaponPickup3>(r, new Vector3(0, 0, 20));
        });
        Assert.True(rig.weapon1.activeSelf);
        // Only the revolver is out at the start.
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf || rig.part1.activeSelf);

        // Keys 2, 3, Q and scrolling down must do nothing while only the revolver is unlocked.
        Press(KeyCode.Alpha2);
        Press(KeyCode.Alpha3);
        Press(KeyCode.Q);
        Engine.Scroll(-1);
        Engine.Step(2);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf);

        // Moving the player onto the pickup's trigger unlocks the shotgun, shows the message and
        // destroys the pickup.
        rig.player.transform.position = new Vector3(0, 0, 10);
        Engine.Step(3);
        Assert.True(rig.manager.unlockMessageText.gameObject.activeSelf);
        Assert.Equal("SHOTGUN IS UNLOCKED, YOU CAN SELECT IT BY PRESSING Q", rig.manager.unlockMessageText.text);
        Assert.True(shotgunPickup == null);
        Press(KeyCode.Alpha2);
        Assert.True(rig.weapon2.activeSelf);
        Assert.False(rig.weapon1.activeSelf);
        // Key 3 while the scythe is still locked is expected to bring up the revolver.
        Press(KeyCode.Alpha3);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf);
        // The unlock message is gone after 2.5 s.
        Engine.RunFor(2.5f);
        Assert.False(rig.manager.unlockMessageText.gameObject.activeSelf);

        rig.player.transform.position = new Vector3(0, 0, 20);
        Engine.Step(3);
        Assert.Contains("SCYTHE IS UNLOCKED", rig.manager.unlockMessageText.text);
        Assert.True(scythePickup == null);
        // Scrolling down from the revolver gives the shotgun, Q goes on to the scythe, and
        // scrolling up brings back the revolver.
        Engine.Scroll(-1);
        Engine.Step(2);
        Assert.True(rig.weapon2.activeSelf);
        Press(KeyCode.Q);
        Assert.True(rig.weapon3.activeSelf);
        Assert.False(rig.weapon2.activeSelf);
        Engine.Scroll(1);
        Engine.Step(2);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon3.activeSelf);

        // Reloading Level rebuilds the rig; key 3 still working there shows the scythe stays
        // unlocked across loads.
        Engine.LoadScene("Level");
        Engine.Step();
        var weapon3 = Object.FindObjectOfType<WeaponManager>().weapon3;
        Assert.False(weapon3.activeSelf);
        Press(KeyCode.Alpha3);
        Assert.True(weapon3.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EAndTheMenuSwitchTheRevolverModAndBeerHidesAndBringsBackTheWeapon()
    {
        var rig = WeaponRig.Load();
        // E swaps the plain revolver for its two mod parts and back; each swap waits 1 s before
        // the next.
        Press(KeyCode.E);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.False(rig.weapon1.activeSelf);
        Engine.RunFor(1f);
        Press(KeyCode.E);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf);
        Engine.RunFor(1f);

        // The middle button opens the weapon menu: time runs at 0.2, shooting stops, and icon 4
        // stays hidden.
        Press(KeyCode.Mouse2);
        Assert.True(WeaponManager.IsWeaponSelectionOpen);
        Assert.True(rig.manager.weaponSelectionPanel.activeSelf);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.False(rig.manager.canShoot);
        Assert.False(rig.manager.weaponIcons[4].gameObject.activeSelf);
        // Choosing 3, the locked scythe, leaves the menu open; choosing 1 picks the mod form,
        // closes the menu, puts time back at 1 and locks the cursor.
        rig.manager.SelectWeapon(3);
        Assert.True(rig.manager.weaponSelectionPanel.activeSelf);
        rig.manager.SelectWeapon(1);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.False(rig.manager.weaponSelectionPanel.activeSelf || WeaponManager.IsWeaponSelectionOpen);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Shooting is allowed again only after about 1.1 s.
        Engine.RunFor(1.1f);
        Assert.True(rig.manager.canShoot);

        // Beer's drink: the weapon held is hidden, stays hidden while blocked, then comes back.
        GameObject held = rig.manager.GetCurrentWeapon();
        // While activation is blocked, ActivateCurrentWeapon must bring nothing back.
        rig.manager.SetWeaponActivation(false);
        rig.manager.DeactivateAllWeapons();
        rig.manager.ActivateCurrentWeapon();
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf || rig.weapon1.activeSelf);
        rig.manager.SetWeaponActivation(true);
        // Unblocking and reactivating the held weapon shows the mod parts again, and the current
        // weapon is still that same one.
        rig.manager.ReactivateWeapon(held);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.Same(held, rig.manager.GetCurrentWeapon());

        // E, key 1 and ActivateCurrentWeapon go on from the form last chosen, by the menu or by key.
        Press(KeyCode.E);
        Engine.RunFor(1f);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf);
        Press(KeyCode.E);
        Engine.RunFor(1f);
        Press(KeyCode.Alpha1);
        Press(KeyCode.E);
        Engine.RunFor(1f);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        // Once the shotgun is enabled and chosen with Q, ActivateCurrentWeapon must show the
        // shotgun, not the mod parts.
        rig.manager.EnableWeapon(2);
        Press(KeyCode.Q);
        rig.manager.ActivateCurrentWeapon();
        Assert.True(rig.weapon2.activeSelf);
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Counts revolver bullets still alive in the scene.
    /// </summary>
    static int Bullets() => Object.FindObjectsOfType<BulletForRevolver1>().Length;

    [Fact]
    public void TheRevolverShootsBulletsThatHurtEnemiesWithACooldownABurstAndAFlash()
    {
        Fantom fantom = null;
        CowboyMiniBoss boss = null;
        var rig = WeaponRig.Load(r =>
        {
            fantom = WeaponRig.Enemy<Fantom>(new Vector3(0, 0.5f, 6));
            boss = WeaponRig.Enemy<CowboyMiniBoss>(new Vector3(0, 0.5f, 12));
        });
        Engine.Step();
        // On the frame of the click one bullet exists and the flash is fully white; 0.1 s later
        // the flash is clear.
        Press(KeyCode.Mouse0, 1);
        Assert.Equal(1, Bullets());
        Assert.Equal(Color.white, rig.flash.color);
        Engine.RunFor(0.1f);
        Assert.Equal(0f, rig.flash.color.a);
        Engine.RunFor(0.2f);
        // The bullet has struck the fantom 6 away and is gone, leaving it at 40.
        Assert.Equal(0, Bullets());
        Assert.Equal(40, WeaponRig.Health(fantom));
        // A second click at once fires nothing: the revolver is still cooling down.
        Press(KeyCode.Mouse0, 1);
        Assert.Equal(0, Bullets());

        Engine.RunFor(0.8f);
        // Holding the right button 0.7 s fires no bullet yet; releasing after 3.7 s fires the
        // burst, which must finish the fantom and take 2 × 13 = 26 from the boss, 300 to 274.
        Engine.Press(KeyCode.Mouse1);
        Engine.RunFor(0.7f);
        Assert.Equal(0, Bullets());
        Engine.RunFor(3f);
        Engine.Release(KeyCode.Mouse1);
        Engine.Step();
        Assert.False(fantom.gameObject.activeSelf);
        Assert.Equal(300 - 2 * 13, WeaponRig.Health(boss));

        // R starts the spinner by setting this Animator bool.
        Press(KeyCode.R);
        Assert.True(rig.weapon1.GetComponent<Animator>().GetBool("StartSpinnerTrigger"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static Rigidbody Prop<T>(Vector3 at) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<T>();
        return go.GetComponent<Rigidbody>();
    }

    [Fact]
    public void TheModPartsFireFromTheirOwnButtonsAndBulletsPushCansAndBottles()
    {
        EnemyHealth2 enemy = null;
        Rigidbody can = null, bottle = null;
        var rig = WeaponRig.Load(r =>
        {
            enemy = WeaponRig.Enemy<EnemyHealth2>(new Vector3(0, 0.5f, 6));
            enemy.health = 200;
            can = Prop<DestructibleCan>(new Vector3(6, 0.5f, 0));
            bottle = Prop<DestructibleBottle>(new Vector3(-6, 0.5f, 0));
        });
        // With the mod form out, the left part's shot takes 80 (200 to 120) and the right part's
        // takes 60 (120 to 60).
        Press(KeyCode.E);
        Engine.RunFor(1f);
        Press(KeyCode.Mouse0);
        Engine.RunFor(0.5f);
        Assert.Equal(200 - 80, enemy.health);
        Press(KeyCode.Mouse1);
        // The second right press comes within the first one's cooldown and adds nothing.
        Press(KeyCode.Mouse1);
        Engine.RunFor(0.5f);
        Assert.Equal(200 - 80 - 60, enemy.health);

        // Turned 90 degrees to face +x, the shot pushes the can along +x and takes it from 100 to
        // 40; turned to -x, one shot destroys the bottle.
        rig.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.RunFor(0.6f);
        Press(KeyCode.Mouse1);
        Engine.RunFor(0.5f);
        Assert.True(can.velocity.x > 0f);
        Assert.Equal(100 - 60, can.GetComponent<DestructibleCan>().health);
        rig.player.transform.rotation = Quaternion.Euler(0, -90, 0);
        Engine.RunFor(1f);
        Press(KeyCode.Mouse1);
        Engine.RunFor(0.5f);
        Assert.True(bottle == null);

        // Put away within the cooldown of their shots, both parts fire again once they are back.
        Press(KeyCode.Mouse0);
        rig.part1.SetActive(false);
        rig.part2.SetActive(false);
        Engine.Step();
        rig.part1.SetActive(true);
        rig.part2.SetActive(true);
        Engine.RunFor(1.1f);
        int before = Bullets();
        Press(KeyCode.Mouse0);
        Press(KeyCode.Mouse1);
        // One left and one right press after the wait add exactly one bullet each.
        Assert.Equal(before + 2, Bullets());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheStandAloneRevolverFiresSingleAndBurstShotsAndTheRayGunLogsItsHit()
    {
        Engine.Reset();
        var bullet = Engine.Prefab("Bullet", b => b.AddComponent<BulletForRevolver1>());
        Engine.AddScene("Prototype", () =>
        {
            var player = new GameObject("Player");
            var cam = new GameObject("Camera").AddComponent<Camera>();
            cam.transform.SetParent(player.transform, false);
            var revolver = new GameObject("Revolver").AddComponent<RevolverController>();
            revolver.cameraTransform = cam.transform;
            revolver.bulletPrefab = bullet;
            revolver.bulletSpawnPoint = revolver.transform;
            var weapon = new GameObject("Weapon").AddComponent<Weapon>();
            weapon._cam = cam;
            weapon.player = player.transform;
            new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 20);
        });
        Engine.LoadScene("Prototype");
        Engine.Step();
        // At Start the stand-alone revolver takes its place at (0, 0, 1.5) in front of the camera
        // at the origin.
        Assert.Equal(new Vector3(0, 0, 1.5f), Object.FindObjectOfType<RevolverController>().transform.position);

        Press(KeyCode.Mouse0, 1);
        Assert.Equal(1, Bullets());
        // One click fires one bullet, and the ray gun logs a single hit on the wall 20 ahead.
        Assert.Single(Engine.Log, "hit");
        // A right press at once fires nothing; 1 s later it fires a burst of six, making seven
        // bullets.
        Press(KeyCode.Mouse1);
        Assert.Equal(1, Bullets());
        Engine.RunFor(1f);
        Press(KeyCode.Mouse1);
        Engine.RunFor(1f);
        Assert.Equal(7, Bullets());
        // A left press just after the burst fires nothing; 2.5 s later one press makes the eighth.
        Press(KeyCode.Mouse0);
        Engine.RunFor(2.5f);
        Assert.Equal(7, Bullets());
        Press(KeyCode.Mouse0);
        Assert.Equal(8, Bullets());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Counts the log lines of the form "Hit: name" for one enemy.
    /// </summary>
    static int Hits(string name) => Engine.Log.Count(l => l == "Hit: " + name);

    [Fact]
    public void TheHitscanShotgunsPelletsHurtEnemiesWithinTheRangeOfEachButton()
    {
        Fantom2 fantom = null;
        SandHangMan hangMan = null;
        // Health starts at 100 for the near Fantom2 and 375 for the SandHangMan 60 away.
        var rig = WeaponRig.Load(r =>
        {
            fantom = WeaponRig.Enemy<Fantom2>(new Vector3(0, 0.5f, 5));
            hangMan = WeaponRig.Enemy<SandHangMan>(new Vector3(0, 0.5f, 60));
        });
        rig.manager.EnableWeapon(2);
        Press(KeyCode.Alpha2);
        Press(KeyCode.Mouse0, 1);
        // A left click lands eight pellets on the fantom for 120 in all, taking it to -20; an
        // instant right press adds no hits.
        Assert.Equal(8, Hits("Fantom2"));
        Assert.Equal(100 - 120, WeaponRig.Health(fantom));
        Assert.Equal(Color.white, rig.flash.color);
        Press(KeyCode.Mouse1);
        Assert.Equal(8, Hits("Fantom2"));

        // A spread of 0.005 keeps all pellets on one line so they meet the far target.
        rig.manager.shotgun.spread = 0.005f;
        Engine.RunFor(1.6f);
        Assert.False(fantom.gameObject.activeSelf);
        // At 60 away the left button does not reach: the hangman keeps 375.
        Press(KeyCode.Mouse0);
        Assert.Equal(375, WeaponRig.Health(hangMan));
        Engine.RunFor(1.6f);
        // The right button does reach: eight hits take 4 × 120 = 480, leaving -105.
        Press(KeyCode.Mouse1);
        Assert.Equal(8, Hits("SandHangMan"));
        Assert.Equal(375 - 4 * 120, WeaponRig.Health(hangMan));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ThePelletShotgunsPelletsHurtWhatTheyTouchExpireAndGroundCloseByPushesThePlayer()
    {
        Sectarian sectarian = null;
        SectarianV2 sectarianV2 = null;
        FlyingFantom flying = null;
        GameObject ground = null;
        var rig = WeaponRig.Load(r =>
        {
            var gun = new GameObject("PelletShotgun");
            gun.transform.SetParent(r.camera.transform, false);
            gun.AddComponent<Animator>();
            var shotgun = gun.AddComponent<Shotgun>();
            shotgun.bulletPrefab = r.pellet;
            shotgun.bulletSpawnPoint = r.weapon1.GetComponent<GunController>().bulletSpawnPoint;
            shotgun.pelletCount = 3;
            shotgun.spreadAngle = 0.01f;
            shotgun.animator = gun.GetComponent<Animator>();
            shotgun.playerRigidbody = r.player.GetComponent<Rigidbody>();
            r.manager.weapon2 = gun;
            sectarian = WeaponRig.Enemy<Sectarian>(new Vector3(0, 0.5f, 6));
            sectarianV2 = WeaponRig.Enemy<SectarianV2>(new Vector3(6, 0.5f, 0));
            flying = WeaponRig.Enemy<FlyingFantom>(new Vector3(-6, 0.5f, 0));
            ground = new GameObject("Ground") { tag = "Sand" };
            ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
            ground.transform.position = new Vector3(0, -2, 0);
            ground.SetActive(false);
        });
        rig.manager.EnableWeapon(2);
        Press(KeyCode.Alpha2);
        // The pellet shotgun's cooldown counts from time 0, so it fires a second into the level.
        Engine.RunFor(1f);
        Press(KeyCode.Mouse0, 1);
        // Three pellets come out, hit the sectarian for 3 × 30, 100 to 10, and are gone within 0.5
        // s; with no ground near, the player is not pushed.
        Assert.Equal(3, Object.FindObjectsOfType<BulletShotgun>().Length);
        Engine.RunFor(0.5f);
        Assert.Equal(100 - 3 * 30, WeaponRig.Health(sectarian));
        Assert.Equal(0, Object.FindObjectsOfType<BulletShotgun>().Length);
        Assert.Equal(Vector3.zero, rig.player.GetComponent<Rigidbody>().velocity);

        rig.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.RunFor(0.6f);
        Press(KeyCode.Mouse0);
        Engine.RunFor(0.5f);
        // Facing +x the pellets take the SectarianV2 from 135 to 45; facing -x the flying fantom
        // from 100 to 10.
        Assert.Equal(135 - 3 * 30, WeaponRig.Health(sectarianV2));
        rig.player.transform.rotation = Quaternion.Euler(0, -90, 0);
        Engine.RunFor(0.6f);
        Press(KeyCode.Mouse0);
        Engine.RunFor(0.5f);
        Assert.Equal(100 - 3 * 30, WeaponRig.Health(flying));

        rig.player.transform.rotation = Quaternion.Euler(0, 180, 0);
        // With the ground tagged Sand close below, a shot facing -z gives the player a velocity
        // below -4 along z.
        ground.SetActive(true);
        Engine.RunFor(0.6f);
        Press(KeyCode.Mouse0, 3);
        Assert.True(rig.player.GetComponent<Rigidbody>().velocity.z < -4f);
        rig.player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Pellets that hit nothing are still there after 1.5 s and gone 0.6 s later, so they
        // expire between those times.
        Engine.RunFor(1.5f);
        Assert.Equal(3, Object.FindObjectsOfType<BulletShotgun>().Length);
        Engine.RunFor(0.6f);
        Assert.Equal(0, Object.FindObjectsOfType<BulletShotgun>().Length);

        // The default spread of 15 keeps every pellet within that many degrees of the barrel.
        ground.SetActive(false);
        Object.FindObjectOfType<Shotgun>().spreadAngle = 15f;
        Transform muzzle = rig.weapon1.GetComponent<GunController>().bulletSpawnPoint;
        Press(KeyCode.Mouse0);
        Assert.Equal(3, Object.FindObjectsOfType<BulletShotgun>().Length);
        Assert.All(Object.FindObjectsOfType<BulletShotgun>(),
            p => Assert.True(Vector3.Angle(p.transform.position - muzzle.position, muzzle.forward) < 22f));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static GameObject Projectile(Vector3 at)
    {
        // Tagged Projectile and flying toward the player at 10 along -z, so it reaches the
        // scythe's blade.
        var go = new GameObject("Projectile") { tag = "Projectile" };
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        var body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = new Vector3(0, 0, -10);
        return go;
    }

    [Fact]
    public void AScytheSwingHurtsEveryEnemyInReachOnceAfterItsDelayAndTheBladeParriesProjectiles()
    {
        Skeleton skeleton = null;
        Cowboy cowboy = null;
        Fantom fantom = null;
        var rig = WeaponRig.Load(r =>
        {
            // The skeleton and cowboy stand within the swing's reach on either side; the fantom at
            // 5 stands outside it.
            skeleton = WeaponRig.Enemy<Skeleton>(new Vector3(0.8f, 0.5f, 2.3f));
            cowboy = WeaponRig.Enemy<Cowboy>(new Vector3(-0.8f, 0.5f, 2.3f));
            fantom = WeaponRig.Enemy<Fantom>(new Vector3(0, 0.5f, 5));
        });
        rig.manager.EnableWeapon(3);
        Press(KeyCode.Alpha3);
        Press(KeyCode.Mouse0);
        // On the frame of the click nothing is hurt yet; the damage comes after a short delay.
        Assert.Equal(175, WeaponRig.Health(cowboy));
        GameObject parried = Projectile(new Vector3(0, 0.5f, 3));
        Engine.RunFor(0.3f);
        // After 0.3 s both enemies in reach lose 125 once: the cowboy 175 to 50, the skeleton 100
        // to -25, and the projectile is parried.
        Assert.Equal(175 - 125, WeaponRig.Health(cowboy));
        Assert.Equal(100 - 125, WeaponRig.Health(skeleton));
        Assert.Equal(100, WeaponRig.Health(fantom));
        Assert.True(parried == null);

        // A right press 0.3 s after the swing does no harm, and a projectile arriving outside a
        // swing is not parried.
        Press(KeyCode.Mouse1);
        Engine.RunFor(1f);
        Assert.Equal(175 - 125, WeaponRig.Health(cowboy));
        GameObject late = Projectile(new Vector3(0, 0.5f, 3));
        Engine.RunFor(0.5f);
        Assert.True(late != null);
        Object.Destroy(late);
        // The next right press, 1.5 s later, hurts the cowboy for 125 more, down to -75.
        Press(KeyCode.Mouse1);
        Engine.RunFor(0.3f);
        Assert.Equal(175 - 250, WeaponRig.Health(cowboy));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FKicksEnemiesInReachPushingAndHurtingThemShakesTheCameraAndWaitsForItsCooldown()
    {
        SectarianV2 sectarian = null;
        CowboyMiniBoss boss = null;
        FootKick kick = null;
        var rig = WeaponRig.Load(r =>
        {
            kick = r.player.AddComponent<FootKick>();
            kick.foot = r.foot;
            kick.animator = r.player.AddComponent<Animator>();
            kick.playerCamera = r.camera.GetComponent<Camera>();
            sectarian = WeaponRig.Enemy<SectarianV2>(new Vector3(0.6f, 0, 1.8f));
            boss = WeaponRig.Enemy<CowboyMiniBoss>(new Vector3(-0.6f, 0, 1.8f));
        });
        // F shows the foot, shakes the camera, takes 100 from each enemy in reach and pushes each
        // away to its own side: the sectarian along +x, the boss along -x.
        Press(KeyCode.F, 3);
        Assert.True(rig.foot.activeSelf);
        Assert.NotEqual(new Vector3(0, 0.5f, 0), rig.camera.transform.localPosition);
        Assert.Equal(135 - 100, WeaponRig.Health(sectarian));
        Assert.Equal(300 - 100, WeaponRig.Health(boss));
        Assert.True(sectarian.GetComponent<Rigidbody>().velocity.x > 1f);
        Assert.True(boss.GetComponent<Rigidbody>().velocity.x < -1f);
        // The shake is over by 0.6 s, and the camera is back at its rest position.
        Engine.RunFor(0.6f);
        Assert.Equal(new Vector3(0, 0.5f, 0), rig.camera.transform.localPosition);

        // Put back the boss and the player (the kick lifts the player's own body too).
        boss.GetComponent<Rigidbody>().velocity = rig.player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        boss.transform.position = new Vector3(-0.6f, 0, 1.8f);
        rig.player.transform.position = Vector3.zero;
        Engine.RunFor(0.5f);
        Assert.False(rig.foot.activeSelf);
        // About 1.1 s after the first kick the foot is back and F does nothing, still cooling
        // down; 2 s later a kick takes the boss from 200 to 100.
        Press(KeyCode.F);
        Assert.False(rig.foot.activeSelf);
        Assert.Equal(300 - 100, WeaponRig.Health(boss));
        Engine.RunFor(2f);
        Press(KeyCode.F);
        Assert.Equal(300 - 200, WeaponRig.Health(boss));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FootAttackTogglesTheFootAndHurtsASkeletonItTouches()
    {
        Skeleton skeleton = null;
        var rig = WeaponRig.Load(r =>
        {
            var attack = r.player.AddComponent<FootAttack>();
            attack.footObject = r.foot;
            attack.animator = r.player.AddComponent<Animator>();
            skeleton = WeaponRig.Enemy<Skeleton>(new Vector3(0, -0.5f, 1.7f));
            // Set before the first frame so that the skeleton's health starts at 300, and the
            // touch of the foot takes it to 200.
            skeleton.maxHealth = 300;
        });
        Press(KeyCode.F, 3);
        Assert.True(rig.foot.activeSelf);
        Assert.Equal(300 - 100, WeaponRig.Health(skeleton));
        // The foot hides again by 1.1 s; after that each F press turns it on or off.
        Engine.RunFor(1.1f);
        Assert.False(rig.foot.activeSelf);
        Press(KeyCode.F);
        Assert.True(rig.foot.activeSelf);
        Press(KeyCode.F);
        Assert.False(rig.foot.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
