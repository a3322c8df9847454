using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

// Level pieces as the game's levels hold them: the player, the ground, enemies with their models and effects.
public static class EnemyScenes
{
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.AddScene("Level", build);
        Engine.LoadScene("Level");
    }

    public static PlayerHp Player(Vector3 position)
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var bar = Child(canvas, "HpBar").AddComponent<Image>();
        var player = new GameObject("Player");
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.transform.position = position;
        player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        player.AddComponent<Rigidbody>().freezeRotation = true;
        var hp = player.AddComponent<PlayerHp>();
        hp.hpBar = bar;
        return hp;
    }

    // The ground with the player standing on it.
    public static PlayerHp Level(Vector3 playerPosition)
    {
        Ground();
        return Player(playerPosition);
    }

    public static void Ground() => SceneParts.Ground(new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));

    // The enemy's root (animator, body, collider) facing +x, across the player's way, and its model child with one ragdoll bone.
    public static GameObject Enemy(string name, Vector3 position, string model)
    {
        var enemy = new GameObject(name);
        enemy.transform.position = position;
        enemy.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<Rigidbody>().isKinematic = true;
        var body = enemy.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        if (model != null)
        {
            var modelRoot = Child(enemy, model, Vector3.zero);
            var bone = Child(modelRoot, "Spine", Vector3.up);
            bone.AddComponent<Rigidbody>();
            bone.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        }
        return enemy;
    }

    // A level with the player at the origin and one enemy, wired by `wire` as the Inspector wires it.
    public static T OneEnemy<T>(Vector3 position, string model, out PlayerHp hp, Action<GameObject, T> wire = null) where T : MonoBehaviour
    {
        PlayerHp player = null;
        T enemy = null;
        Load(() =>
        {
            player = Level(new Vector3(0f, 1f, 0f));
            var root = Enemy(typeof(T).Name, position, model);
            enemy = root.AddComponent<T>();
            wire?.Invoke(root, enemy);
        });
        hp = player;
        return enemy;
    }

    public static Rigidbody Bone(GameObject enemy) => enemy.transform.GetChild(0).GetChild(0).GetComponent<Rigidbody>();

    public static GameObject Blood() => Engine.Prefab("BloodEffect", root => root.AddComponent<ParticleSystem>());
}
