using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static WorldScenes;

public class WorldEffectsTests
{
    /// <summary>
    /// Returns the Light rather than the FlickeringLight, so tests read its enabled flag and reach
    /// the sibling Renderer and AudioSource through it.
    /// </summary>
    static Light Lamp(string name, float burnoutChance, float flickerChance, AudioClip click)
    {
        var go = new GameObject(name);
        var light = go.AddComponent<Light>();
        var lamp = go.AddComponent<FlickeringLight>();
        lamp.lights = new[] { light };
        // Setting min and max to the same value pins each flicker span at 0.5 s, which the tests'
        // RunFor durations are built around.
        lamp.minFlickerTime = lamp.maxFlickerTime = 0.5f;
        lamp.burnoutChance = burnoutChance;
        lamp.flickerChance = flickerChance;
        lamp.burnoutSound = click;
        // With playOnAwake off, a playing source in the test can only have been started by a
        // script.
        go.AddComponent<AudioSource>().playOnAwake = false;
        lamp.lampObject = go;
        var glow = Standard();
        // The emission starts white, so the test can see it turn black on burnout and white again
        // on relight.
        glow.SetColor("_EmissionColor", Color.white);
        go.AddComponent<MeshRenderer>().sharedMaterial = glow;
        return light;
    }

    [Fact]
    public void LightsFlickerAndFollowThePlayerWhileMaterialsScrollAndTrackHim()
    {
        Engine.Reset();
        // These locals are declared outside the Load lambda so the asserts can reach objects
        // created inside it.
        Light burning = null, flicker = null, nearby = null;
        Transform player = null;
        Renderer fog = null;
        Material noise = Standard(), wall = Standard();
        Load(() =>
        {
            // A one-second mono clip: 44100 samples on one channel at 44100 Hz.
            AudioClip click = AudioClip.Create("Click", 44100, 1, 44100, false);
            // Chances of 1 and 0 here, and the reverse for the next lamp, make each lamp take one
            // outcome the asserts can rely on.
            burning = Lamp("Burning", 1f, 0f, click);
            flicker = Lamp("Flicker", 0f, 1f, click);
            player = new GameObject("Player").transform;
            // At x=60 the player starts far from the street light at the origin, and the asserts
            // expect that light off; moving him to x=10 later expects it on.
            player.position = new Vector3(60, 0, 0);
            var control = new GameObject("Street").AddComponent<LightDistanceControl>();
            control.player = player;
            control.pointLight = nearby = control.gameObject.AddComponent<Light>();
            fog = new GameObject("Fog").AddComponent<MeshRenderer>();
            fog.sharedMaterial = Standard();
            fog.gameObject.AddComponent<FogScript>();
            fog.gameObject.AddComponent<TextureNoiseScroll>().material = noise;
            var matrix = new GameObject("Matrix").AddComponent<MatrixWallController>();
            matrix.player = player;
            matrix.wallMaterials = new[] { wall };
        });
        Color Glow(Light l) => l.GetComponent<Renderer>().material.GetColor("_EmissionColor");
        bool Sounding(Light l) => l.GetComponent<AudioSource>().isPlaying;

        // At 0.6 s the run is past the 0.5 s flicker span. Both lamps are expected off, the burnt
        // lamp dark and the flickering lamp silent.
        Engine.RunFor(0.6f);
        Assert.False(burning.enabled);
        Assert.Equal(Color.black, Glow(burning));
        Assert.False(flicker.enabled);
        Assert.False(Sounding(flicker));
        Assert.False(nearby.enabled);
        // The fog offset is expected to equal Time.time scaled by 0.1 on each axis, with no other
        // term.
        Assert.Equal(new Vector2(0.1f, 0.1f) * Time.time, fog.material.GetTextureOffset("_MainTex"));
        Assert.NotEqual(Vector2.zero, noise.mainTextureOffset);
        Assert.InRange(noise.mainTextureOffset.x, -1f, 1f);
        // The player position reaches the wall material as a Vector4 whose w is 0.
        Assert.Equal(new Vector4(60, 0, 0, 0), wall.GetVector("_PlayerPos"));

        player.position = new Vector3(10, 0, 0);
        // Half a second later the flickering lamp is back on and playing, and the street light is
        // on near the player. The burnt lamp is still dark.
        Engine.RunFor(0.5f);
        Assert.True(flicker.enabled);
        Assert.True(Sounding(flicker));
        Assert.True(nearby.enabled);
        Assert.Equal(new Vector4(10, 0, 0, 0), wall.GetVector("_PlayerPos"));
        Assert.False(burning.enabled);
        Assert.False(Sounding(burning));
        // Only after a further 1.5 s is the burnt lamp relit, with white emission and its click
        // playing.
        Engine.RunFor(1.5f);
        Assert.True(burning.enabled);
        Assert.Equal(Color.white, Glow(burning));
        Assert.True(Sounding(burning));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ObjectsSwayBobTurnAndRippleWithTime()
    {
        Engine.Reset();
        Transform swaying = null, floating = null, looker = null, turner = null, label = null, target = null;
        MeshFilter water = null;
        Load(() =>
        {
            swaying = new GameObject("Bush").AddComponent<WindEffect>().transform;
            var buoy = new GameObject("Buoy").AddComponent<FloatingObject>();
            buoy.pivotPoint = buoy.transform;
            buoy.moveUpDown = true;
            floating = buoy.transform;
            // The buoy rests at y=2, and the bob is expected to add sin(2t)·0.5 on top of that.
            floating.position = new Vector3(0, 2, 0);
            target = new GameObject("Target").transform;
            target.position = new Vector3(5, 3, 0);
            var look = new GameObject("Eye").AddComponent<LookAtTarget>();
            look.target = target;
            looker = look.transform;
            var sign = new GameObject("Sign").AddComponent<LookAtTargetOnlyY>();
            sign.target = target;
            sign.textObject = label = new GameObject("Label").transform;
            turner = sign.transform;
            water = new GameObject("Water").AddComponent<MeshFilter>();
            // Three vertices at x=0 and x=1 let the test show that the ripple height depends on
            // where a vertex lies.
            water.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward } };
            water.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Standard();
            water.gameObject.AddComponent<LiquidScript>();
        });
        Engine.RunFor(0.5f);
        float t = Time.time;
        // The bush is expected to sway along local x by sin(t)·0.05.
        Assert.True(Near(Vector3.right * Mathf.Sin(t) * 0.05f, swaying.localPosition));
        Assert.True(Near(new Vector3(0, 2 + Mathf.Sin(t * 2f) * 0.5f, 0), floating.position));
        Assert.True(Near((target.position - looker.position).normalized, looker.forward));
        // Undoing the sign's Euler(-90, 0, 270) offset leaves its real facing. With the target at
        // (5,3,0) and the sign at the origin, that facing should be +x, so the height difference
        // is ignored.
        Vector3 facing = turner.rotation * Quaternion.Inverse(Quaternion.Euler(-90f, 0f, 270f)) * Vector3.forward;
        Assert.True(Near(Vector3.right, facing));
        // The label should sit at the fixed local offset (0.247, 0.409, 0.681) turned by the
        // sign's rotation.
        Assert.True(Near(turner.TransformDirection(new Vector3(0.247f, 0.409f, 0.681f)), label.position));
        Vector3[] ripple = water.mesh.vertices;
        // For the vertex at x=1 the expected height is sin(2t + 1.5)·0.2, checked to four
        // decimals.
        Assert.Equal(Mathf.Sin(t * 2f + 1.5f) * 0.2f, ripple[1].y, 4);
        Assert.NotEqual(ripple[0].y, ripple[1].y);
        Assert.Equal(new Vector2(0.1f, 0.1f) * t, water.GetComponent<Renderer>().material.mainTextureOffset);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ParticlesSettleAndResizeClonesGoOnTimeAndTilesCombine()
    {
        Engine.Reset();
        // Both prefabs share the name "Plane (1)", so Shown counts clones of either; only the
        // second carries Destroyer2 with a 1 s lifetime.
        GameObject plane = Engine.Prefab("Plane (1)"), timed = Engine.Prefab("Plane (1)", root => root.AddComponent<Destroyer2>().lifetime = 1f);
        GameObject gib = Engine.Prefab("Gib", root => root.AddComponent<DestroyAfterTime>());
        ParticleSystem drops = null, dust = null;
        Camera camera = null;
        Collider trap = null;
        MeshCombiner floor = null;
        Load(() =>
        {
            // A 10×0.2×10 box centred at the origin has its top at y=0.1, which is where the drops
            // are expected to settle.
            Surface<BoxCollider>("Ground", Vector3.zero, new Vector3(10, 0.2f, 10)).gameObject.layer = LayerMask.NameToLayer("Ground");
            drops = new GameObject("Drops").AddComponent<ParticleSystem>();
            drops.transform.SetPositionAndRotation(new Vector3(1, 3, 1), Quaternion.LookRotation(Vector3.down));
            var attach = drops.gameObject.AddComponent<ParticleAttachment>();
            var mist = new GameObject("Mist").AddComponent<ParticleSystem>();
            var limit = mist.main;
            limit.maxParticles = 1; // listed first, it holds fewer particles than the drops
            attach.particleSystems = new[] { mist, drops };
            attach.collisionMask = LayerMask.GetMask("Ground");
            camera = new GameObject("Camera").AddComponent<Camera>();
            dust = new GameObject("Dust").AddComponent<ParticleSystem>();
            // Dust 0.5 from the camera at the origin gives a size multiplier of 0.5. After the
            // camera moves to z=-5 the test expects 60.
            dust.transform.position = new Vector3(0, 0, 0.5f);
            dust.gameObject.AddComponent<ParticleDistanceFix>().mainCamera = camera;
            new GameObject("Cleaner").AddComponent<DestroyObject>();
            new GameObject("Gib").AddComponent<DestroyAfterTime>();
            // The trap collider is expected to stay enabled one step after the clones appear, then
            // be off by 1.1 s later.
            trap = Surface<BoxCollider>("Trap", new Vector3(0, 5, 0), Vector3.one);
            trap.gameObject.AddComponent<TurnOffCollider>();
            floor = new GameObject("Tiles").AddComponent<MeshCombiner>(); // its required filter, renderer and collider come with it
            // Each tile is a unit quad of 4 vertices in two triangles, so the two tiles combine to
            // 8 vertices.
            var tile = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, new Vector3(1, 0, 1), Vector3.forward } };
            tile.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            for (int i = 0; i < 2; i++)
            {
                var child = new GameObject("Tile" + i).AddComponent<MeshFilter>();
                child.sharedMesh = tile;
                child.transform.SetParent(floor.transform);
                // Tiles at x=20 and 21 lie beyond the ground, which spans x from -5 to 5. The
                // raycast at x=21.5 can therefore only hit the combined collider.
                child.transform.position = new Vector3(20 + i, 0, 0);
            }
        });
        // The drops fall from (1,3,1) and are expected, two steps later, to rest on the ground top
        // with zero velocity.
        drops.Emit(3);
        Engine.Step(2);
        var settled = new ParticleSystem.Particle[3];
        Assert.Equal(3, drops.GetParticles(settled));
        Assert.All(settled, p => Assert.True(Near(new Vector3(1, 0.1f, 1), drops.transform.TransformPoint(p.position)) && p.velocity == Vector3.zero));
        Assert.Equal(0.5f, dust.main.startSizeMultiplier);
        camera.transform.position = new Vector3(0, 0, -5);
        Engine.Step();
        Assert.Equal(60f, dust.main.startSizeMultiplier);

        Assert.True(floor.gameObject.activeSelf);
        // After combining, the root stays active while every child tile filter is deactivated.
        Assert.All(floor.GetComponentsInChildren<MeshFilter>(true).Where(f => f != floor.GetComponent<MeshFilter>()), f => Assert.False(f.gameObject.activeSelf));
        Mesh combined = floor.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(8, combined.vertexCount);
        Assert.Same(combined, floor.GetComponent<MeshCollider>().sharedMesh);
        Assert.True(Physics.Raycast(new Vector3(21.5f, 1, 0.5f), Vector3.down, out RaycastHit hit) && hit.collider.gameObject == floor.gameObject);

        Object.Instantiate(plane);
        Object.Instantiate(timed);
        Object.Instantiate(gib);
        Engine.Step();
        Assert.True(trap.enabled);
        Engine.RunFor(1.1f);
        Assert.False(trap.enabled);
        // After 1.1 s only one "Plane (1)" clone remains, and 2 s later none does.
        Assert.Single(Shown("Plane (1)"));
        Engine.RunFor(2f);
        Assert.Empty(Shown("Plane (1)"));
        // The gib clone outlives the planes but is gone after 12 s more.
        Assert.Single(Shown("Gib"));
        Engine.RunFor(12f);
        Assert.Empty(Shown("Gib"));
        // The scene's own "Gib" still exists; Shown only matches names ending in "(Clone)", so it
        // never counted.
        Assert.NotNull(GameObject.Find("Gib"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
