using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

// Builders for the blood and world-effect scenes: objects as a level holds them.
static class WorldScenes
{
    public static void Load(Action build)
    {
        Engine.AddScene("Level", build);
        Engine.LoadScene("Level");
        Engine.Step();
    }

    // A surface with a box collider (or a mesh collider, which reports texture coordinates).
    public static Collider Surface<T>(string name, Vector3 position, Vector3 scale) where T : Collider
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = scale;
        return go.AddComponent<T>();
    }

    // An object with a particle system and the script that handles its particles.
    public static T Spray<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<ParticleSystem>();
        return go.AddComponent<T>();
    }

    public static void Hit(Component sprayer, Collider surface, Vector3 point, Vector3 normal)
        => Engine.ParticleHit(sprayer.GetComponent<ParticleSystem>(), surface, point, normal);

    // Clones of a prefab that are shown (active) now.
    public static GameObject[] Shown(string prefab)
        => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();

    public static bool Near(Vector3 a, Vector3 b, float within = 0.001f) => (a - b).magnitude <= within;

    public static Material Standard() => new Material(Shader.Find("Standard"));

    public static Texture2D Filled(int size, Color color)
    {
        var texture = new Texture2D(size, size);
        texture.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
        return texture;
    }

    // State a script keeps to itself and the stand-in does not draw (render textures, instanced batches).
    public static T Private<T>(object owner, string field)
        => (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
}
