/*
 * Runs each enemy type through timed scenes built by OneEnemy, which places the player at the
 * origin, the enemy further along +z, and wires the components it needs. Tests advance time with
 * RunFor and Step, then read the player's HP, the enemy's position, animator flags and its ragdoll
 * bone, pinning each attack to a time window. Several tests kill an enemy during an attack's
 * wind-up and check that the attack never lands. The last test covers simpler damageable objects
 * that are deactivated or destroyed once spent.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EnemyScenes;
using static SceneParts;

public class EnemyTests
{
    /// <summary>
    /// Each gun gets a fresh bullet prefab; after a shot the tests check that no "Bullet_Clone"
    /// object remains.
    /// </summary>
    static GameObject BulletPrefab() => Engine.Prefab("Bullet", root =>
    {
        root.AddComponent<Rigidbody>();
        root.AddComponent<SphereCollider>().radius = 0.1f;
        root.AddComponent<Bullet>();
    });

    // A gun held in front of the enemy, its muzzle a little further out.
    static T GunOf<T>(GameObject enemy) where T : Gun
    {
        // The gun sits at chest height ahead of the body, with its muzzle a further 0.4 forward
        // along the gun's own axis.
        var gunObject = Child(enemy, "Gun", new Vector3(0.4f, 1.5f, 0.8f));
        var gun = gunObject.AddComponent<T>();
        gun.bulletPrefab = BulletPrefab();
        gun.bulletSpawnPoint = Child(gunObject, "Muzzle", new Vector3(0f, 0f, 0.4f)).transform;
        return gun;
    }

    [Fact]
    public void ACowboyWalksInShootsThePlayerAndGoesRagdollAtZero()
    {
        var cowboy = OneEnemy<Cowboy>(new Vector3(0f, 0f, 12f), "Model.002", out PlayerHp hp, (enemy, c) =>
        {
            c.bloodEffectPrefab = Blood();
            c.cowboyGun = GunOf<Gun>(enemy).gameObject;
        });
        // From z = 12 the cowboy has closed to between 8 and 9.5 after 1 s, facing the player with
        // isMoving set. By 2.5 s it stops between 4.5 and 5.2 and has not yet fired.
        Engine.RunFor(1f);
        Assert.InRange(cowboy.transform.position.z, 8f, 9.5f);
        Assert.True(Vector3.Dot(cowboy.transform.forward, Vector3.back) > 0.95f);
        Assert.True(cowboy.GetComponent<Animator>().GetBool("isMoving"));
        Engine.RunFor(1.5f);
        Assert.InRange(cowboy.transform.position.z, 4.5f, 5.2f);
        Assert.False(cowboy.GetComponent<Animator>().GetBool("isMoving"));
        Assert.Equal(100, hp.GetCurrentHp());
        // Two more seconds bring one shot of 30 (100 to 70).
        Engine.RunFor(2f);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.Null(GameObject.Find("Bullet_Clone"));

        // Killed while aiming its second shot: the shot never comes.
        Engine.RunFor(2.5f);
        // A 100 hit leaves 75, so it started at 175. The bone stays kinematic until the second hit
        // of 75 reaches zero, which frees the ragdoll and hides the gun. HP still at 70 three
        // seconds later shows the aimed shot was dropped.
        cowboy.TakeDamage(100, cowboy.transform.position);
        Assert.Equal(75, cowboy.currentHealthCowboy);
        Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
        Assert.True(Bone(cowboy.gameObject).isKinematic);
        cowboy.TakeDamage(75, cowboy.transform.position);
        Assert.False(Bone(cowboy.gameObject).isKinematic);
        Assert.False(cowboy.cowboyGun.activeSelf);
        Engine.RunFor(3f);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ACowboyOnlyTurnsBeyondItsVisionAndHoldsFireWhenThePlayerLeavesDuringItsAim()
    {
        var cowboy = OneEnemy<Cowboy>(new Vector3(0f, 0f, 20f), "Model.002", out PlayerHp hp, (enemy, c) => c.cowboyGun = GunOf<Gun>(enemy).gameObject);
        // At z = 20 it turns to face the player but neither walks nor fires within 3 s. Moving the
        // player to z = 16 for half a second starts an aim; moving to z = -10 before the shot
        // cancels it and logs the warning checked below.
        Engine.RunFor(3f);
        Assert.Equal(20f, cowboy.transform.position.z);
        Assert.True(Vector3.Dot(cowboy.transform.forward, Vector3.back) > 0.95f);
        Assert.Null(GameObject.Find("Bullet_Clone"));

        hp.transform.position = new Vector3(0f, 1f, 16f);
        Engine.RunFor(0.5f);
        hp.transform.position = new Vector3(0f, 1f, -10f);
        Engine.RunFor(2f);
        Assert.Null(GameObject.Find("Bullet_Clone"));
        Assert.Equal(100, hp.GetCurrentHp());
        Assert.Contains("Warning: Игрок вышел за пределы радиуса видимости.", Engine.Log);
    }

    [Fact]
    public void TheMiniBossShootsThroughItsGunItsBarEasesDownAndItsDeathSequenceSwitchesItOff()
    {
        var boss = OneEnemy<CowboyMiniBoss>(new Vector3(0f, 0f, 5f), "Model.002", out PlayerHp hp, (enemy, boss) =>
        {
            boss.cowboyMiniBossGun = GunOf<GunMiniBoss>(enemy).gameObject;
            var canvas = new GameObject("BossCanvas", typeof(RectTransform));
            boss.healthBarUI = Child(canvas, "HealthBar", Vector3.zero);
            boss.healthBarUI.SetActive(false);
            boss.dynamicHealthImage = Child(boss.healthBarUI, "Fill", Vector3.zero).AddComponent<Image>();
            boss.deathEffectPrefab = Engine.Prefab("DeathEffect", root => root.AddComponent<ParticleSystem>());
            boss.deathEffectSpawnPoint = enemy.transform;
        });
        // At z = 5 it shows its health bar and has shot once for 30 within 2 s.
        Engine.RunFor(2f);
        Assert.True(boss.healthBarUI.activeSelf);
        Assert.Equal(70, hp.GetCurrentHp());

        // 150 brings the fill to 0.5, so full health is 300. The fill eases down: between 0.55 and
        // 0.95 after 0.3 s, and exactly 0.5 after 0.7 s.
        boss.TakeDamage(150, boss.transform.position);
        Engine.RunFor(0.3f);
        Assert.InRange(boss.dynamicHealthImage.fillAmount, 0.55f, 0.95f);
        Engine.RunFor(0.4f);
        Assert.Equal(0.5f, boss.dynamicHealthImage.fillAmount);

        // The second 150 at once hides the gun and sets the death flag. By 1.1 s the bar is empty
        // and hidden, and a second later the death effect exists and the boss is inactive.
        boss.TakeDamage(150, boss.transform.position);
        Assert.False(boss.cowboyMiniBossGun.activeSelf);
        Assert.True(boss.GetComponent<Animator>().GetBool("CowboyMiniBossDeath"));
        Engine.RunFor(1.1f);
        Assert.Equal(0f, boss.dynamicHealthImage.fillAmount);
        Assert.False(boss.healthBarUI.activeSelf);
        Engine.RunFor(1f);
        Assert.NotNull(GameObject.Find("DeathEffect(Clone)"));
        Assert.False(boss.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ASkeletonWalksInFiresBlindingSandDashesBackAndGoesRagdoll()
    {
        Image sand = null;
        var skeleton = OneEnemy<Skeleton>(new Vector3(0f, 0f, 20f), "Model.010", out PlayerHp hp, (enemy, skeleton) =>
        {
            // One Image under the player's canvas goes to the player as sandEfect and to the
            // skeleton as its effect, so the test can read the alpha both of them drive.
            sand = Child(GameObject.Find("Canvas"), "SandEffect", Vector3.zero).AddComponent<Image>();
            sand.gameObject.AddComponent<SandEffectScript>();
            Object.FindObjectOfType<PlayerHp>().sandEfect = sand.gameObject;
            skeleton.whatIsGround = LayerMask.GetMask("whatIsGround");
            skeleton.screenSandEffectPrefab = sand.gameObject;
            skeleton.projectilePrefab = Engine.Prefab("SandBullet", root =>
            {
                root.AddComponent<Rigidbody>().isKinematic = true;
                root.AddComponent<SphereCollider>().radius = 0.2f;
                root.AddComponent<MeshRenderer>();
                root.AddComponent<SandBullet>();
            });
        });
        // From z = 20 it walks and halts between 9.8 and 10 within 2 s, with the sand alpha at 0.
        // By 2.6 s later one shot has cost 10 and the alpha is above 0.5.
        Engine.RunFor(1f);
        Assert.InRange(skeleton.transform.position.z, 12.5f, 14f);
        Assert.True(Vector3.Dot(skeleton.transform.forward, Vector3.back) > 0.95f);
        Engine.RunFor(1f);
        Assert.InRange(skeleton.transform.position.z, 9.8f, 10f);
        Assert.Equal(0f, sand.color.a);
        Engine.RunFor(2.6f);
        Assert.Equal(90, hp.GetCurrentHp());
        Assert.True(sand.color.a > 0.5f);

        // Scans up to six seconds of single steps for a frame where z rises by more than 0.05, the
        // step that moves it back away from the player.
        bool dashedBack = false;
        for (int i = 0; i < 6 * 60 && !dashedBack; i++)
        {
            float z = skeleton.transform.position.z;
            Engine.Step();
            dashedBack = skeleton.transform.position.z > z + 0.05f;
        }
        Assert.True(dashedBack);

        // A single 100 hit frees the bone and disables the root's collider.
        skeleton.TakeDamage(100, skeleton.transform.position);
        Assert.False(Bone(skeleton.gameObject).isKinematic);
        Assert.False(skeleton.GetComponent<Collider>().enabled);
        Assert.Equal(0, Engine.ExceptionCount);

        // Its health set below the ragdoll budget: the hit that spends it still ends it.
        skeleton = OneEnemy<Skeleton>(new Vector3(0f, 0f, 20f), "Model.010", out hp, (enemy, skeleton) =>
        {
            skeleton.whatIsGround = LayerMask.GetMask("whatIsGround");
            skeleton.maxHealth = 50;
        });
        Engine.RunFor(0.5f);
        // With maxHealth 50, exactly 50 after half a second kills it: its z does not change over
        // the next second and the bone is free.
        skeleton.TakeDamage(50, skeleton.transform.position);
        float deadAt = skeleton.transform.position.z;
        Engine.RunFor(1f);
        Assert.Equal(deadAt, skeleton.transform.position.z);
        Assert.False(Bone(skeleton.gameObject).isKinematic);
    }

    // A cultist whose pivot stands at the player's height (its agent's base offset), the attack area before it.
    static T Cultist<T>(out PlayerHp hp, string model = "Model.012") where T : MonoBehaviour
        => OneEnemy<T>(new Vector3(0f, 1f, 10f), model, out hp, (enemy, cultist) =>
        {
            // The attack trigger sits 1 ahead. It is assigned by reflection only when T has a
            // public attackObject field; otherwise ?. skips the call.
            var attack = Child(enemy, "AttackObject", new Vector3(0f, 0f, 1f));
            attack.AddComponent<BoxCollider>().isTrigger = true;
            typeof(T).GetField("attackObject")?.SetValue(cultist, attack);
        });

    [Fact]
    public void ASectarianChasesOnItsAgentStrikesEveryTwoSecondsAndDies()
    {
        var sectarian = Cultist<Sectarian>(out PlayerHp hp);
        // The NavMeshAgent is added after the scene loads, outside the builder.
        sectarian.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        // Its body narrower than its reach, so the player can bump into it and step back still in reach.
        sectarian.GetComponent<BoxCollider>().size = new Vector3(0.6f, 2f, 0.6f);
        // From z = 10 it reaches 6 to 7.5 in 0.5 s. It strikes for 25 by 1.7 s, not again in the
        // next 1.5 s, and again by 3.8 s.
        Engine.RunFor(0.5f);
        Assert.InRange(sectarian.transform.position.z, 6f, 7.5f);
        Engine.RunFor(1.2f);
        Assert.Equal(75, hp.GetCurrentHp());
        Engine.RunFor(1.5f);
        Assert.Equal(75, hp.GetCurrentHp());
        Engine.RunFor(0.6f);
        Assert.Equal(50, hp.GetCurrentHp());
        // The player bumps into it and steps back, still in its reach: it strikes on.
        hp.transform.position = new Vector3(0f, 1f, 0.3f);
        Engine.Step(3);
        hp.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(25, hp.GetCurrentHp());

        // The killing hit frees the bone and disables the agent; no strike follows in 3 s.
        sectarian.TakeDamage(100, sectarian.transform.position);
        Assert.False(Bone(sectarian.gameObject).isKinematic);
        Assert.False(sectarian.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Engine.RunFor(3f);
        Assert.Equal(25, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);

        // Its health set below the ragdoll budget: the hit that spends it ends it, though the player steps out and in.
        sectarian = Cultist<Sectarian>(out hp);
        sectarian.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        // With health 60, one strike lands (75) before 60 damage kills it. Stepping out and back
        // in afterwards brings no further strike.
        sectarian.MaxHealthSectarian = 60;
        Engine.RunFor(1.5f);
        sectarian.TakeDamage(60, sectarian.transform.position);
        hp.transform.position = new Vector3(0f, 1f, -2f);
        Engine.Step(2);
        hp.transform.position = new Vector3(0f, 1f, 0f);
        Engine.RunFor(1f);
        Assert.Equal(75, hp.GetCurrentHp());
        Assert.False(Bone(sectarian.gameObject).isKinematic);
    }

    [Fact]
    public void TheOtherCultistsHurtThroughTheirAttackObjectsAndDie()
    {
        var v2 = Cultist<SectarianV2>(out PlayerHp hp);
        // It starts on a ledge a metre high and steps down off it on its way.
        Ground(new Vector3(0f, 0.5f, 10f), new Vector3(4f, 1f, 10f));
        // In 1.5 s it comes from z = 10 to between 1 and 1.5, resting at height 0 after the ledge,
        // and has done no damage. Damage comes only while EnableAttackObject is in effect: three
        // steps cost 30.
        Engine.RunFor(1.5f);
        Assert.InRange(v2.transform.position.z, 1f, 1.5f);
        Assert.Equal(0f, v2.transform.position.y);
        Assert.Equal(100, hp.GetCurrentHp());
        v2.EnableAttackObject();
        Engine.Step(3);
        v2.DisableAttackObject();
        Assert.Equal(70, hp.GetCurrentHp());
        // 135 damage frees the bone and disables the SectarianV2 component.
        v2.TakeDamage(135, v2.transform.position);
        Assert.False(Bone(v2.gameObject).isKinematic);
        Assert.False(v2.enabled);

        // Built with no model child, so Bone is not read for this one.
        var v3 = Cultist<SectarianV3>(out hp, null);
        // After 2.2 s it stands 1.5 to 2 from the origin, has struck once for 15 and has its
        // hitbox off again. A second strike of 15 follows within 1.5 s.
        Engine.RunFor(2.2f);
        Assert.InRange(v3.transform.position.z, 1.5f, 2f);
        Assert.Equal(85, hp.GetCurrentHp());
        Assert.False(v3.attackObject.activeSelf);
        Engine.RunFor(1.5f);
        Assert.Equal(70, hp.GetCurrentHp());
        // Killed as it winds up its next swing: the hitbox stays off.
        Engine.RunFor(1.15f);
        // Within 4.1 s of the kill the object is destroyed (Unity's == null), and HP stays at 70.
        v3.TakeDamage(135, v3.transform.position);
        Engine.RunFor(4.1f);
        Assert.True(v3 == null);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static SandHangMan HangMan(float z, out PlayerHp hp)
        => OneEnemy<SandHangMan>(new Vector3(0f, 0f, z), "Model.002", out hp, (enemy, hangMan) =>
        {
            hangMan.bloodEffectPrefab = Blood();
            // The held axe is a child with its own Axe component, separate from the prefab that is
            // thrown; the test checks the held one is hidden on death.
            hangMan.mainAxe = Child(enemy, "HeldAxe", new Vector3(0.5f, 1f, 0.3f));
            hangMan.mainAxe.AddComponent<Axe>();
            hangMan.axePrefab = Engine.Prefab("Axe", root =>
            {
                root.AddComponent<BoxCollider>().isTrigger = true;
                root.AddComponent<Axe>();
            });
            hangMan.attackPoint = Child(enemy, "AttackPoint", new Vector3(0f, 1f, 1.5f)).transform;
            hangMan.throwAxePoint = Child(enemy, "ThrowPoint", new Vector3(0.5f, 2f, 0.5f)).transform;
        });

    [Fact]
    public void TheSandHangManThrowsItsAxeFromAfarSwingsUpCloseAndDiesForGood()
    {
        // From z = 18 the throw appears between 1.9 and 2.2 s. It costs 30 within the next second,
        // after which no axe copy remains.
        var hangMan = HangMan(18f, out PlayerHp hp);
        Engine.RunFor(1.9f);
        Assert.Null(GameObject.Find("Axe(Clone)"));
        Engine.RunFor(0.3f);
        Assert.NotNull(GameObject.Find("Axe(Clone)"));
        Assert.Equal(100, hp.GetCurrentHp());
        Engine.RunFor(1f);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.Null(GameObject.Find("Axe(Clone)"));

        // With the player at z = 6 it walks to about 15 in one second and reaches 8.5 to 9 after
        // 3.5 more, having dealt another 30 (70 to 40).
        hp.transform.position = new Vector3(0f, 1f, 6f);
        Engine.RunFor(1f);
        Assert.InRange(hangMan.transform.position.z, 14.5f, 15.5f);
        Engine.RunFor(3.5f);
        Assert.InRange(hangMan.transform.position.z, 8.5f, 9f);
        Assert.Equal(40, hp.GetCurrentHp());

        // Killed while holding up its next throw: the axe never comes.
        hp.transform.position = new Vector3(0f, 1f, hangMan.transform.position.z + 16f);
        // With the player 16 ahead, a 375 kill one second into the wind-up frees the bone while
        // the bone stays active and hides the held axe. No hit follows in eight seconds.
        Engine.RunFor(1f);
        hangMan.TakeDamage(375, hangMan.transform.position);
        Assert.False(Bone(hangMan.gameObject).isKinematic);
        Assert.True(Bone(hangMan.gameObject).gameObject.activeInHierarchy);
        Assert.False(hangMan.mainAxe.activeSelf);
        Engine.RunFor(8f);
        Assert.Equal(40, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);

        // Killed in the half second before its swing: the axe never comes.
        hangMan = HangMan(3.5f, out hp);
        // Starting 3.5 away it attacks at close range. Killed 0.45 s in, before the swing lands,
        // it leaves the player at 100.
        Engine.RunFor(0.45f);
        hangMan.TakeDamage(375, hangMan.transform.position);
        Engine.RunFor(2f);
        Assert.Equal(100, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EnemiesPhantomsAndPropsTakeHitsAndGoWhenSpent()
    {
        EnemyHealth2 enemy = null;
        GameObject ragdoll = null;
        Fantom fantom = null;
        Fantom2 fantom2 = null;
        FlyingFantom flying = null;
        DestructibleCan can = null;
        DestructibleBottle bottle = null;
        Load(() =>
        {
            Ground();
            enemy = Enemy("Enemy", new Vector3(0f, 0f, 5f), null).AddComponent<EnemyHealth2>();
            enemy.bloodEffect = Blood();
            ragdoll = new GameObject("EnemyRagdoll");
            ragdoll.SetActive(false);
            enemy.ragdoll = ragdoll;
            // TestDamage targets the enemy; the L tap deals 10 through it, which is what brings
            // health to 90.
            new GameObject("Debug").AddComponent<TestDamage>().enemyHealth = enemy;
            fantom = new GameObject("Fantom").AddComponent<Fantom>();
            fantom2 = new GameObject("Fantom2").AddComponent<Fantom2>();
            flying = new GameObject("FlyingFantom").AddComponent<FlyingFantom>();
            can = Prop<DestructibleCan>(new Vector3(3f, 0.5f, 0f));
            bottle = Prop<DestructibleBottle>(new Vector3(-3f, 0.5f, 0f));
        });
        Engine.Step();
        Engine.Tap(KeyCode.L);
        Engine.Step();
        Assert.Equal(90, enemy.health);
        Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
        // 95 more takes 90 below zero: the enemy object and its animator are turned off and the
        // separate ragdoll object is switched on.
        enemy.TakeDamage(95, enemy.transform.position);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(enemy.GetComponent<Animator>().enabled);
        Assert.True(ragdoll.activeSelf);

        // Fantom starts at 100. 60 leaves 40, and the next 60 deactivates it at once.
        fantom.TakeDamage(60, Vector3.zero);
        Assert.Equal(40, fantom.currentHealthFantom);
        fantom.TakeDamage(60, Vector3.zero);
        Assert.False(fantom.gameObject.activeSelf);
        // Fantom2 and FlyingFantom go after a delay: still active at 0.4 s, inactive by 0.6 s.
        fantom2.TakeDamage(100, Vector3.zero);
        flying.TakeDamage(100, Vector3.zero);
        Engine.RunFor(0.4f);
        Assert.True(fantom2.gameObject.activeSelf && flying.gameObject.activeSelf);
        Engine.RunFor(0.2f);
        Assert.False(fantom2.gameObject.activeSelf || flying.gameObject.activeSelf);

        // A non-lethal 40 with a +z vector pushes each prop forward. A further 60 to the can and
        // 10 to the bottle destroy both within a step, 100 and 50 in total.
        can.TakeDamage(40, can.transform.position, new Vector3(0f, 0f, 4f));
        bottle.TakeDamage(40, bottle.transform.position, new Vector3(0f, 0f, 4f));
        Engine.RunFor(0.25f);
        Assert.True(can.transform.position.z > 0.5f && bottle.transform.position.z > 0.5f);
        can.TakeDamage(60, can.transform.position, Vector3.zero);
        bottle.TakeDamage(10, bottle.transform.position, Vector3.zero);
        Engine.Step();
        Assert.True(can == null && bottle == null);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Each prop gets a non-kinematic Rigidbody so that the vector passed to TakeDamage can move
    /// it.
    /// </summary>
    static T Prop<T>(Vector3 position) where T : Component
    {
        var prop = new GameObject(typeof(T).Name);
        prop.transform.position = position;
        prop.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
        prop.AddComponent<Rigidbody>();
        return prop.AddComponent<T>();
    }
}
