using StandIn;
using UnityEngine;
using Xunit;
using static EnemyScenes;

public class HazardTests
{
    static DamageAndBarrierZone Zone(PlayerHp player, Vector3 position, bool passable)
    {
        var zone = new GameObject(passable ? "Sandstorm" : "Barrier");
        zone.transform.position = position;
        zone.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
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
            Ground();
            hp = Player(new Vector3(0f, 1f, -10f));
            passable = Zone(hp, new Vector3(0f, 1f, 0f), true);
            solid = Zone(hp, new Vector3(10f, 1f, 0f), false);
            var bolt = new GameObject("Lightning");
            lightning = bolt.AddComponent<ParticleSystem>();
            var strike = bolt.AddComponent<LightningDamage>();
            strike.playerHpScript = hp;
            strike.damage = 25;
        });
        Engine.Step(3);
        Assert.True(passable.GetComponent<Collider>().isTrigger);
        Assert.False(solid.GetComponent<Collider>().isTrigger);
        hp.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(90, hp.GetCurrentHp());
        Assert.True(passable.barrierCollider.enabled);
        Engine.RunFor(1f);
        Assert.Equal(80, hp.GetCurrentHp());
        hp.transform.position = new Vector3(0f, 1f, -10f);
        Engine.RunFor(2f);
        Assert.Equal(80, hp.GetCurrentHp());

        hp.transform.position = new Vector3(8.55f, 1f, 0f);
        Engine.Step(3);
        Assert.Equal(70, hp.GetCurrentHp());
        Assert.True(hp.transform.position.x <= 8.5f);
        Engine.RunFor(1f);
        Assert.Equal(60, hp.GetCurrentHp());
        hp.transform.position = new Vector3(0f, 1f, -10f);
        Engine.RunFor(2f);
        Assert.Equal(60, hp.GetCurrentHp());

        Engine.ParticleHit(lightning, hp.GetComponent<Collider>(), hp.transform.position, Vector3.up);
        Assert.Equal(35, hp.GetCurrentHp());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
