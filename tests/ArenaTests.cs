/*
 * Drives the arena pieces through scripted player moves and engine steps. EnemyActivator is a
 * trigger that raises a wall, spawns ghost waves at their points and drops the wall after enough
 * kills. EnemySpawner places a prefab at each point when the player enters. DamageAndBarrierZone
 * and LightningDamage cost PlayerHp health. Each test builds its scene inside Load, so fields such
 * as player, wall and kills are set only when that builder runs. The player starts at z = -10,
 * outside every trigger, and is moved onto a zone so that the following steps register the entry.
 */
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;
using static EnemyScenes;
using static SceneParts;

public class ArenaTests
{
    /// <summary>
    /// Builds a trigger cube with 4-unit sides. Centred at the origin it spans -2 to 2 on x and z,
    /// so a player moved to its centre overlaps it and one at z = -10 does not.
    /// </summary>
    static GameObject Zone(string name, Vector3 position)
    {
        var zone = new GameObject(name);
        zone.transform.position = position;
        var box = zone.AddComponent<BoxCollider>();
        box.size = new Vector3(4f, 4f, 4f);
        box.isTrigger = true;
        return zone;
    }

    /// <summary>
    /// Ghosts start inactive, so the activator decides when each one appears; the tests read
    /// activeSelf to see whether a wave has spawned it.
    /// </summary>
    static GameObject Ghost(string name)
    {
        var ghost = new GameObject(name);
        ghost.AddComponent<Fantom2>();
        ghost.SetActive(false);
        return ghost;
    }

    /// <summary>
    /// Deals 100 damage, which the tests expect to register as one kill on the counter.
    /// </summary>
    static void Kill(GameObject ghost) => ghost.GetComponent<Fantom2>().TakeDamage(100, Vector3.zero);

    /// <summary>
    /// Set by Arena's builder during Load, so these hold the current scene's objects only after
    /// Arena returns.
    /// </summary>
    PlayerHp player;
    GameObject a, b, c, wall;
    TMP_Text kills;
    Transform left, right;

    // Two waves of ghosts (A and B, then C) behind a wall that rises on entry.
    void Arena(int requiredKillsForWalls)
    {
        // Load resets the engine and then loads a scene made by this builder, so each test starts
        // from freshly built objects.
        Load(() =>
        {
            player = Level(new Vector3(0f, 1f, -10f));
            kills = new GameObject("KillCount").AddComponent<TextMeshProUGUI>();
            new GameObject("KillCounter").AddComponent<KillCounter>().killCountText = kills;
            // Both spawn points sit under "Points" at the origin: Left at x = -5 and Right at x =
            // 5, each 5 ahead on z.
            left = Child(new GameObject("Points"), "Left", new Vector3(-5f, 0f, 5f)).transform;
            right = Child(left.parent.gameObject, "Right", new Vector3(5f, 0f, 5f)).transform;
            a = Ghost("A"); b = Ghost("B"); c = Ghost("C");
            wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>();
            // The wall starts hidden; the tests check it turns active on entry and inactive when
            // the required kills are reached.
            wall.SetActive(false);
            var activator = Zone("Activator", new Vector3(0f, 1f, 0f)).AddComponent<EnemyActivator>();
            // Wave one pairs A with Left and B with Right; wave two has only C, at Right. C must
            // stay hidden until both members of wave one die.
            activator.enemyWaves = new[]
            {
                new EnemyActivator.EnemyWave { enemies = new[] { a, b }, spawnPoints = new[] { left, right } },
                new EnemyActivator.EnemyWave { enemies = new[] { c }, spawnPoints = new[] { right } },
            };
            activator.walls = new[] { new EnemyActivator.WallSetup { wall = wall, effectSpawnPoints = new[] { wall.transform } } };
            // Both effects are prefabs, so their copies carry the "(Clone)" suffix that the tests
            // search for by name.
            activator.wallEffect = Engine.Prefab("WallEffect", root => root.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
            activator.spawnEffect = Engine.Prefab("SpawnEffect", root => root.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
            // 3 matches the total number of ghosts, so the walls open only on the last kill; the
            // second test passes 1 to open them mid wave.
            activator.requiredKillsForWalls = requiredKillsForWalls;
        });
    }

    [Fact]
    public void TheArenaLocksSpawnsWavesCountsEachKillOnceAndOpensInSlowMotion()
    {
        Arena(3);
        Engine.Step(2);
        Assert.Equal("0", kills.text);
        // Moving onto the activator's centre enters its trigger; three steps give physics time to
        // report the entry.
        player.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step(3);
        Assert.True(wall.activeSelf);
        Assert.NotNull(GameObject.Find("WallEffect(Clone)"));
        Assert.True(a.activeSelf);
        Assert.Equal(left.position, a.transform.position);
        Assert.False(b.activeSelf);
        // B turns up only after 0.2 s, so the members of a wave appear one after another rather
        // than all at once.
        Engine.RunFor(0.2f);
        Assert.True(b.activeSelf);
        Assert.Equal(right.position, b.transform.position);
        Assert.False(c.activeSelf);
        Assert.Equal("0", kills.text);

        // After A dies the count reads 1, yet C stays hidden because B from the first wave is
        // still alive.
        Kill(a);
        Engine.RunFor(0.2f);
        Assert.Equal("1", kills.text);
        Assert.False(c.activeSelf);
        // B's death clears wave one, so C appears within one step. Two kills are still short of
        // three, so the wall stays up.
        Kill(b);
        Engine.Step();
        Assert.True(c.activeSelf);
        Assert.Equal("2", kills.text);
        Assert.True(wall.activeSelf);

        Engine.Step();
        Kill(c);
        // Records the lowest Time.timeScale across 60 steps after the last kill. It must dip to
        // 0.21 or below and then return to exactly 1.
        float slowest = 1f;
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            slowest = Mathf.Min(slowest, Time.timeScale);
        }
        Assert.Equal("3", kills.text);
        Assert.False(wall.activeSelf);
        Assert.Null(GameObject.Find("WallEffect(Clone)"));
        Assert.True(slowest <= 0.21f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheRequiredKillsDropTheWallsMidWaveWithoutTheSlowMotion()
    {
        // With one required kill, A's death drops the wall while B is up and C has not spawned,
        // and Time.timeScale still reads 1 half a second later.
        Arena(1);
        Engine.Step(2);
        player.transform.position = new Vector3(0f, 1f, 0f);
        Engine.RunFor(0.5f);
        Assert.True(wall.activeSelf);
        Kill(a);
        Engine.Step();
        Assert.False(wall.activeSelf);
        Assert.True(b.activeSelf);
        Assert.False(c.activeSelf);
        Engine.RunFor(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1", kills.text);
    }

    [Fact]
    public void TheSpawnerPutsItsPrefabAtEachPointWhenThePlayerEnters()
    {
        PlayerHp player = null;
        Load(() =>
        {
            player = Level(new Vector3(0f, 1f, -10f));
            var spawner = Zone("Spawner", new Vector3(0f, 1f, 0f)).AddComponent<EnemySpawner>();
            spawner.enemyPrefab = Engine.Prefab("Cultist");
            spawner.spawnPoints = new[] { Child(spawner.gameObject, "P1", Vector3.forward * 5f).transform, Child(spawner.gameObject, "P2", Vector3.back * 5f).transform };
        });
        // Nothing spawns while the player is away. After entry, one Cultist copy is counted for
        // each of the two points, found by name across all transforms because Find returns a
        // single object.
        Engine.Step(3);
        Assert.Null(GameObject.Find("Cultist(Clone)"));
        player.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Cultist(Clone)").Length);
    }

    /// <summary>
    /// The barrier collider sits 3 ahead of the zone and starts disabled; entering the passable
    /// zone enables it. passable sets both the name and canPassThrough, and after start only the
    /// passable zone keeps its box as a trigger.
    /// </summary>
    static DamageAndBarrierZone HazardZone(PlayerHp player, Vector3 position, bool passable)
    {
        var zone = Zone(passable ? "Sandstorm" : "Barrier", position);
        var barrier = Child(zone, "Wall", Vector3.forward * 3f).AddComponent<BoxCollider>();
        barrier.enabled = false;
        var damage = zone.AddComponent<DamageAndBarrierZone>();
        damage.playerHpScript = player;
        damage.barrierCollider = barrier;
        damage.canPassThrough = passable;
        damage.damagePerSecond = 10;
        return damage;
    }

    [Fact]
    public void ZonesHurtOnEntryAndEverySecondInsideUntilThePlayerLeavesAndLightningHurtsOnAHit()
    {
        PlayerHp hp = null;
        DamageAndBarrierZone passable = null, solid = null;
        ParticleSystem lightning = null;
        Load(() =>
        {
            hp = Level(new Vector3(0f, 1f, -10f));
            passable = HazardZone(hp, new Vector3(0f, 1f, 0f), true);
            solid = HazardZone(hp, new Vector3(10f, 1f, 0f), false);
            var bolt = new GameObject("Lightning");
            lightning = bolt.AddComponent<ParticleSystem>();
            var strike = bolt.AddComponent<LightningDamage>();
            strike.playerHpScript = hp;
            strike.damage = 25;
        });
        Engine.Step(3);
        Assert.True(passable.GetComponent<Collider>().isTrigger);
        Assert.False(solid.GetComponent<Collider>().isTrigger);
        // Entry costs 10 at once (100 to 90), and a second inside costs 10 more. Once the player
        // leaves, two further seconds cost nothing.
        hp.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(90, hp.GetCurrentHp());
        Assert.True(passable.barrierCollider.enabled);
        Engine.RunFor(1f);
        Assert.Equal(80, hp.GetCurrentHp());
        hp.transform.position = new Vector3(0f, 1f, -10f);
        Engine.RunFor(2f);
        Assert.Equal(80, hp.GetCurrentHp());

        // The player's 1-wide box centred at x = 7.55 spans 7.05 to 8.05, overlapping the solid
        // zone (x 8 to 12) by 0.05. The zone pushes it back to x ≤ 7.5 and still deals entry and
        // per-second damage.
        hp.transform.position = new Vector3(7.55f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.True(hp.transform.position.x <= 7.5f);
        Engine.RunFor(1f);
        Assert.Equal(60, hp.GetCurrentHp());
        hp.transform.position = new Vector3(0f, 1f, -10f);
        Engine.RunFor(2f);
        Assert.Equal(60, hp.GetCurrentHp());

        // A particle hit on the player's collider applies the strike's 25 at once: 60 down to 35.
        Engine.ParticleHit(lightning, hp.GetComponent<Collider>(), hp.transform.position, Vector3.up);
        Assert.Equal(35, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
