using StandIn;
using UnityEngine;
using Xunit;
using static EnemyScenes;

public class DamageableTests
{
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
        enemy.TakeDamage(95, enemy.transform.position);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(enemy.GetComponent<Animator>().enabled);
        Assert.True(ragdoll.activeSelf);

        fantom.TakeDamage(60, Vector3.zero);
        Assert.Equal(40, fantom.currentHealthFantom);
        fantom.TakeDamage(60, Vector3.zero);
        Assert.False(fantom.gameObject.activeSelf);
        fantom2.TakeDamage(100, Vector3.zero);
        flying.TakeDamage(100, Vector3.zero);
        Engine.RunFor(0.4f);
        Assert.True(fantom2.gameObject.activeSelf && flying.gameObject.activeSelf);
        Engine.RunFor(0.2f);
        Assert.False(fantom2.gameObject.activeSelf || flying.gameObject.activeSelf);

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

    static T Prop<T>(Vector3 position) where T : Component
    {
        var prop = new GameObject(typeof(T).Name);
        prop.transform.position = position;
        prop.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
        prop.AddComponent<Rigidbody>();
        return prop.AddComponent<T>();
    }
}
