/*
 * Exercises the blood decal components by feeding them simulated particle hits through Hit, then
 * reading which decal prefab copies are shown, where, and for how long. The first test hits four
 * sprayers at one floor point and compares pooled recycling, a hard cap, parenting to the hit
 * surface and a layer mask, followed by their lifetimes. The second checks painting into a mesh's
 * texture at the hit's UV and timed splats on a plane. The third covers a burst call, two explicit
 * pools, a matrix batch and decals placed by mouse clicks.
 */
using System.Collections;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static WorldScenes;

public class BloodTests
{
    [Fact]
    public void ParticleHitsLeavePooledCappedStuckAndLayerFilteredDecals()
    {
        Engine.Reset();
        // Each sprayer gets a prefab of its own, so Shown(name) counts only the decals that one
        // sprayer produced.
        GameObject pooled = Engine.Prefab("Pooled"), capped = Engine.Prefab("Capped");
        GameObject stuck = Engine.Prefab("Stuck"), layered = Engine.Prefab("Layered");
        BloodDecalManager manager = null;
        BloodDecalSpawner2 spawner = null;
        BloodEffect effect = null;
        BloodParticleCollisionHandler handler = null;
        Collider floor = null, glass = null;
        Load(() =>
        {
            floor = Surface<BoxCollider>("Floor", Vector3.zero, new Vector3(10, 0.2f, 10));
            floor.gameObject.layer = LayerMask.NameToLayer("Ground");
            glass = Surface<BoxCollider>("Glass", new Vector3(0, 1, 4), Vector3.one);
            manager = Spray<BloodDecalManager>();
            manager.bloodDecalPrefab = pooled;
            manager.maxDecals = 3;
            // With minimum and maximum per collision both at 2, each hit places exactly two
            // decals, which keeps the pool arithmetic exact.
            manager.minDecalsPerCollision = manager.maxDecalsPerCollision = 2;
            manager.decalLifetime = 5f;
            spawner = Spray<BloodDecalSpawner2>();
            spawner.bloodDecalPrefab = capped;
            spawner.maxDecals = 3;
            spawner.minDecalsPerCollision = spawner.maxDecalsPerCollision = 2;
            spawner.decalLifetime = 5f;
            effect = Spray<BloodEffect>();
            effect.bloodDecalPrefab = stuck;
            effect.bloodParticles = effect.GetComponent<ParticleSystem>();
            effect.decalLifetime = 5f;
            handler = Spray<BloodParticleCollisionHandler>();
            handler.bloodDecalPrefab = layered;
            handler.collisionLayers = LayerMask.GetMask("Ground");
        });

        // Every sprayer is hit at the same floor point. The handler is also hit on the glass,
        // which is not on the Ground layer.
        Vector3 first = new Vector3(-3, 0.1f, -3), second = new Vector3(3, 0.1f, 3);
        foreach (Component sprayer in new Component[] { manager, spawner, effect, handler })
            Hit(sprayer, floor, first, Vector3.up);
        Hit(handler, glass, new Vector3(0, 1, 3.5f), Vector3.back);
        // Results: the pooled manager and the capped spawner each place two decals within 0.9 of
        // the hit, the pooled ones aligned with the up normal; BloodEffect leaves one stain at the
        // exact point, parented to the floor; the layer-filtered handler keeps only its floor
        // decal.
        Assert.Equal(2, Shown("Pooled").Length);
        Assert.All(Shown("Pooled"), d => Assert.True(Near(d.transform.position, first, 0.9f) && Near(d.transform.up, Vector3.up)));
        Assert.Equal(2, Shown("Capped").Length);
        GameObject stain = Assert.Single(Shown("Stuck"));
        Assert.Same(floor.transform, stain.transform.parent);
        Assert.True(Near(stain.transform.position, first));
        Assert.Single(Shown("Layered"));

        // Full pools: the manager recycles its oldest decal, the capped spawner places only what is left.
        Hit(manager, floor, second, Vector3.up);
        // The capped spawner already shows 2 of its 3, so the first of these hits adds one and the
        // second adds none. That leaves 3 Capped decals with just one near the second point. The
        // manager still shows 3, two of them moved to the new point.
        Hit(spawner, floor, second, Vector3.up);
        Hit(spawner, floor, second, Vector3.up);
        Assert.Equal(3, Shown("Pooled").Length);
        Assert.Equal(2, Shown("Pooled").Count(d => Near(d.transform.position, second, 0.9f)));
        Assert.Equal(3, Shown("Capped").Length);
        Assert.Single(Shown("Capped"), d => Near(d.transform.position, second, 0.9f));

        // After 5.1 s the 5 s lifetime has removed the decals of the three sprayers given
        // decalLifetime. The handler's decal outlasts them and is gone by 60.1 s in total.
        Engine.RunFor(5.1f);
        Assert.Empty(Shown("Pooled"));
        Assert.Empty(Shown("Capped"));
        Assert.Empty(Shown("Stuck"));
        Assert.Single(Shown("Layered"));
        // Expired decals release the cap, so a new hit on the spawner places two again.
        Hit(spawner, floor, first, Vector3.up);
        Assert.Equal(2, Shown("Capped").Length);
        Engine.RunFor(55f);
        Assert.Empty(Shown("Layered"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void HitsOnAMeshSurfacePaintItsTextureAndSplatsFadeOnThePlane()
    {
        Engine.Reset();
        GameObject decal = Engine.Prefab("Decal");
        BloodPainter painter = null;
        BloodDecalSpawner spawner = null;
        BloodRcv1 receiver = null;
        BloodSYRERA splats = null;
        Collider wall = null, crate = null;
        Load(() =>
        {
            // The wall uses a MeshCollider so hits can report a texture coordinate. A BoxCollider
            // reports none, so the crate hit gives UV (0,0) and the warning asserted below.
            wall = Surface<MeshCollider>("Wall", Vector3.zero, new Vector3(4, 0.2f, 4));
            var material = Standard();
            material.mainTexture = Filled(8, Color.white);
            wall.gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;
            painter = wall.gameObject.AddComponent<BloodPainter>();
            painter.bloodTexture = Filled(20, Color.red);
            crate = Surface<BoxCollider>("Crate", new Vector3(0, 0.5f, 6), Vector3.one);
            spawner = Spray<BloodDecalSpawner>();
            spawner.bloodDecalPrefab = decal;
            spawner.maxDecals = 1;
            receiver = Spray<BloodRcv1>();
            receiver.bloodPainter = painter;
            splats = Spray<BloodSYRERA>();
        });
        // The material read back after load is a 1024-px texture, not the 8-px one assigned, and
        // it is still white at the centre.
        var texture = (Texture2D)wall.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal(1024, texture.width);
        Assert.Equal(Color.white, texture.GetPixel(512, 512));

        // The middle of the top face is uv (0.5, 0.5); a corner hit's stamp crosses the texture's edge.
        Hit(spawner, wall, new Vector3(0, 0.1f, 0), Vector3.up);
        Hit(receiver, wall, new Vector3(-1.999f, 0.1f, 1.999f), Vector3.up);
        Hit(receiver, crate, new Vector3(0, 1f, 6), Vector3.up);
        Engine.Step();
        // These checks bound the mark: pixels about 2 away from the hit turn red and pixels 3 away
        // stay white, both at the centre and at the clipped corner.
        Assert.Equal(Color.red, texture.GetPixel(512, 512));
        Assert.Equal(Color.red, texture.GetPixel(510, 513));
        Assert.Equal(Color.white, texture.GetPixel(515, 512));
        Assert.Equal(Color.red, texture.GetPixel(0, 1023));
        Assert.Equal(Color.white, texture.GetPixel(3, 1023));
        Assert.Contains("Warning: UV = (0,0)! Проверь UV-развертку объекта!", Engine.Log);
        // A pool of one decal keeps painting: each paint hands its decal back.
        Hit(spawner, wall, new Vector3(1, 0.1f, -1), Vector3.up);
        // (1, -1) maps to uv (0.75, 0.25), which is pixel (768, 256); it turns red even though the
        // pool holds a single decal.
        Engine.Step();
        Assert.Equal(Color.red, texture.GetPixel(768, 256));

        // After load a BloodPlane object exists whose material draws a RenderTexture as its main
        // texture.
        GameObject plane = GameObject.Find("BloodPlane");
        Assert.IsType<RenderTexture>(plane.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"));
        // Both splats enter the private activeSplats list. It still holds two after 29 s and is
        // empty after 30.1 s, so a splat lasts between those times.
        Hit(splats, crate, new Vector3(5, 1f, 5), Vector3.up);
        Hit(splats, crate, new Vector3(-5, 1f, 5), Vector3.up);
        Assert.Equal(2, Private<IList>(splats, "activeSplats").Count);
        Engine.RunFor(29f);
        Assert.Equal(2, Private<IList>(splats, "activeSplats").Count);
        Engine.RunFor(1.1f);
        Assert.Empty(Private<IList>(splats, "activeSplats"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BurstCallsPoolsAndClicksPlaceDecalsWhereTheyHit()
    {
        Engine.Reset();
        // The Mark prefab carries a collider and a DecalCollisionFilter; the click checks show a
        // placed mark moved to the Ignore Raycast layer.
        GameObject decal = Engine.Prefab("Decal"), mark = Engine.Prefab("Mark", root =>
        {
            root.AddComponent<BoxCollider>();
            root.AddComponent<DecalCollisionFilter>();
        });
        BloodManager manager = null;
        BloodDecalPool pool = null;
        OptimizedBloodV1 spots = null;
        OptimizedBloodDecals batch = null;
        Collider wall = null;
        Load(() =>
        {
            Surface<BoxCollider>("Floor", Vector3.zero, new Vector3(10, 0.2f, 10));
            wall = Surface<BoxCollider>("Wall", new Vector3(0, 1, 5), new Vector3(4, 4, 0.2f));
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 1, -5);
            var projector = camera.AddComponent<DecalProjector>();
            projector.decalPrefab = mark;
            projector.decalSize = 0.5f;
            manager = new GameObject("Blood").AddComponent<BloodManager>();
            manager.bloodDecalPrefab = decal;
            manager.maxDecals = 2;
            manager.bloodParticleSystem = new GameObject("Burst").AddComponent<ParticleSystem>();
            manager.bloodSound = manager.gameObject.AddComponent<AudioSource>();
            manager.bloodSound.playOnAwake = false;
            manager.bloodSound.clip = AudioClip.Create("Splat", 44100, 1, 44100, false);
            pool = manager.gameObject.AddComponent<BloodDecalPool>();
            pool.bloodDecalPrefab = decal;
            // Both pools hold one decal, so a second request shows either growth (BloodDecalPool)
            // or the empty-pool warning (OptimizedBloodV1).
            pool.poolSize = 1;
            spots = manager.gameObject.AddComponent<OptimizedBloodV1>();
            spots.bloodDecalPrefab = decal;
            spots.poolSize = 1;
            batch = manager.gameObject.AddComponent<OptimizedBloodDecals>();
            batch.decalMesh = new Mesh();
            batch.decalMaterial = new Material(Standard()) { enableInstancing = true };
            batch.maxDecals = 2;
        });

        // A burst at height 2 pointing down with size 15 emits 100 particles and plays the sound.
        // It leaves one or two decals, the manager's cap, each scaled 1.5 and near (0, 0.1, 0) on
        // the floor.
        manager.SpawnBlood(new Vector3(0, 2, 0), Vector3.down, 15f);
        Assert.Equal(100, manager.bloodParticleSystem.particleCount);
        Assert.True(manager.bloodSound.isPlaying);
        GameObject[] burst = Shown("Decal");
        Assert.InRange(burst.Length, 1, 2);
        Assert.All(burst, d => Assert.True(Near(d.transform.localScale, Vector3.one * 1.5f) && Near(d.transform.position, new Vector3(0, 0.1f, 0), 0.9f)));

        // With a size of 1 the pool still hands out a second, different decal. A returned decal is
        // deactivated and then handed out again on the next request.
        GameObject first = pool.GetDecal(new Vector3(1, 0.1f, 1), Quaternion.identity);
        GameObject grown = pool.GetDecal(new Vector3(2, 0.1f, 2), Quaternion.identity);
        Assert.NotSame(first, grown);
        Assert.True(first.activeSelf && grown.activeSelf && Near(grown.transform.position, new Vector3(2, 0.1f, 2)));
        pool.ReturnDecal(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.GetDecal(Vector3.zero, Quaternion.identity));

        // Only the first spot is placed, 0.02 off the wall along the hit normal (z 4.9 to 4.88)
        // and facing into the wall. The second call finds the pool empty and logs the warning.
        spots.SpawnBloodDecal(new Vector3(0, 1, 4.9f), Vector3.back);
        spots.SpawnBloodDecal(new Vector3(1, 1, 4.9f), Vector3.back);
        GameObject spot = Shown("Decal").Single(d => Near(d.transform.position, new Vector3(0, 1, 4.88f)));
        Assert.True(Near(spot.transform.forward, Vector3.forward));
        Assert.Contains("Warning: Пул декалей пуст! Увеличь poolSize.", Engine.Log);

        // Three adds to a two-matrix batch keep the last two, with translations x = 1 and 2, so
        // the oldest is dropped.
        for (int i = 0; i < 3; i++) batch.AddDecal(new Vector3(i, 0.1f, 0), Quaternion.identity);
        var matrices = Private<System.Collections.Generic.List<Matrix4x4>>(batch, "decals");
        Assert.Equal(new[] { 1f, 2f }, matrices.Select(m => m.GetColumn(3).x));

        // Two clicks at the screen's middle: the first mark leaves raycasts once its filter starts.
        Engine.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        // The wall's front face is at z = 4.9 (centre 5, thickness 0.2). Two steps between clicks
        // let the first mark's filter act, so both marks land on that face, parented to the wall,
        // with world scale 0.5.
        Engine.Tap(KeyCode.Mouse0);
        Engine.Step(2);
        Engine.Tap(KeyCode.Mouse0);
        Engine.Step();
        GameObject[] marks = Shown("Mark");
        Assert.Equal(2, marks.Length);
        Assert.All(marks, m => Assert.True(m.transform.parent == wall.transform && Near(m.transform.position, new Vector3(0, 1, 4.9f)) && Near(m.transform.lossyScale, Vector3.one * 0.5f)));
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), marks[0].layer);

        // After 10 s no decal keeps the burst's 1.5 scale. By 30 s in total the OptimizedBloodV1
        // spot is inactive.
        Engine.RunFor(10f);
        Assert.DoesNotContain(Shown("Decal"), d => d.transform.localScale.x > 1f);
        Engine.RunFor(20f);
        Assert.False(spot.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
