/*
 * Checks scripted level components one scene at a time: NPC and gatekeeper dialogue, the level
 * title effect, the moving boat, trigger zones that swap objects, shake the camera, fade an image
 * and start particle effects, and the skybox change along with a wall image faded by distance and
 * a photo placed on the camera. Each test builds its level through a lambda that fills the test's
 * locals. It then moves the player with LevelScenes.MoveTo, advances time with Engine.RunFor, and
 * checks state at chosen moments. Zone is a 4 by 3 by 4 trigger 10 units ahead of Spawn, so moving
 * between the two enters and leaves it.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class LevelScriptTests
{
    static readonly Vector3 Spawn = new Vector3(0, 1, 0);
    static readonly Vector3 Zone = new Vector3(0, 1, 10);
    static readonly Vector3 ZoneSize = new Vector3(4, 3, 4);

    /// <summary>
    /// A floor with the player at Spawn, the base of most scenes here.
    /// </summary>
    static PlayerMovement Level()
    {
        LevelScenes.Floor();
        return LevelScenes.Player(Spawn);
    }

    [Fact]
    public void TheNpcTalksLineByLineWithABobbingPortraitAndSaysFarewellOnTheNextVisit()
    {
        PlayerMovement player = null;
        DialogueTrigger npc = null;
        LevelScenes.Start(() =>
        {
            player = Level();
            npc = LevelScenes.Volume<DialogueTrigger>("Npc", Zone, ZoneSize);
            npc.dialogueText = LevelScenes.Text("DialogueText");
            npc.floatingImage = new GameObject("Portrait").AddComponent<Image>().rectTransform;
        });
        // The portrait bobs from the start: y is 10 at load and -10 a tenth of a second later,
        // before the player comes near.
        Assert.Equal(10f, npc.floatingImage.anchoredPosition.y);
        Engine.RunFor(0.1f);
        Assert.Equal(-10f, npc.floatingImage.anchoredPosition.y);

        // Entering starts the lines at once, and 5 s later the next speaker's line is showing.
        LevelScenes.MoveTo(player, Zone);
        Assert.StartsWith("HARRIS: WHERE AM I?", npc.dialogueText.text);
        Engine.RunFor(5f);
        Assert.StartsWith("ZENVODOR: YOU’VE WOKEN UP", npc.dialogueText.text);
        // Leaving does not stop the conversation: the test waits out the rest of the lines until
        // the text is empty.
        LevelScenes.MoveTo(player, Spawn);
        Engine.RunFor(56f);
        Assert.Equal("", npc.dialogueText.text);

        // The second visit gives a single farewell line, cleared after 4 s, and a third visit
        // shows nothing.
        LevelScenes.MoveTo(player, Zone);
        Assert.Equal("FAREWELL... THE CLOCK IS TICKING.", npc.dialogueText.text);
        Engine.RunFor(4f);
        Assert.Equal("", npc.dialogueText.text);
        LevelScenes.MoveTo(player, Spawn);
        LevelScenes.MoveTo(player, Zone);
        Assert.Equal("", npc.dialogueText.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheScriptedDialogueStartsAfterItsDelayAndCuesTheAreaAnimation()
    {
        PlayerMovement player = null;
        DialogueTriggerWithOptions gate = null;
        LevelScenes.Start(() =>
        {
            player = Level();
            // An Animator on its own object, whose Area5Anim and isAnimating flags the test reads
            // after the player enters.
            new GameObject("5thleveldemoV8").AddComponent<Animator>();
            gate = LevelScenes.Volume<DialogueTriggerWithOptions>("Gatekeeper", Zone, ZoneSize);
            gate.dialogueText = LevelScenes.Text("DialogueText");
            // With the delay on, the first line of the Type2 dialogue waits up to a second after
            // entry.
            gate.selectedDialogueType = DialogueTriggerWithOptions.DialogueType.Type2;
            gate.useDelayBeforeStart = true;
        });
        var area = Object.FindObjectOfType<Animator>();
        LevelScenes.MoveTo(player, Zone);
        // On entry the text is still empty, but Area5Anim is already set.
        Assert.Equal("", gate.dialogueText.text);
        Assert.True(area.GetBool("Area5Anim"));
        Engine.RunFor(1f);
        Assert.StartsWith("NECROMANCER - GATEKEEPER OF PURGATORY: WELCOME", gate.dialogueText.text);
        Engine.RunFor(2f);
        Assert.StartsWith("NECROMANCER - GATEKEEPER OF PURGATORY: I GUARD", gate.dialogueText.text);
        // isAnimating is still false 3 s after entry and set by 6.6 s; the lines go on until the
        // text clears by 19.6 s.
        Assert.False(area.GetBool("isAnimating"));
        Engine.RunFor(3.6f);
        Assert.True(area.GetBool("isAnimating"));
        Engine.RunFor(13f);
        Assert.Equal("", gate.dialogueText.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static TextEffectController Title(int level, TextEffectController.ActivationMode mode)
    {
        // The level number picks the title string, and the activation mode decides whether time or
        // the player's entry starts the effect.
        var title = LevelScenes.Volume<TextEffectController>("Title" + level, Zone, ZoneSize);
        title.level = level;
        title.activationMode = mode;
        title.textMesh = LevelScenes.Text("TitleText" + level);
        return title;
    }

    [Fact]
    public void TheLevelTitleFadesInAndOutWithShakingLettersByTimeOrByTrigger()
    {
        PlayerMovement player = null;
        TextEffectController byTime = null, byTrigger = null;
        LevelScenes.Start(() =>
        {
            player = Level();
            byTime = Title(2, TextEffectController.ActivationMode.ByTime);
            byTrigger = Title(11, TextEffectController.ActivationMode.ByTrigger);
        });
        TextMeshProUGUI text = byTime.textMesh;
        Assert.Equal("NIGHT IN HELL", text.text);
        Assert.Equal("DUSTVEIL OUTPOST", byTrigger.textMesh.text);
        // Vertex positions are copied before the effect runs, so the shake can be measured against
        // them later.
        Vector3[] rest = text.textInfo.meshInfo[0].mesh.vertices.ToArray();
        // The timed title is still invisible at 4.9 s, half visible at about 5.75 s, fully visible
        // at 7.0 s and gone again at 9.1 s.
        Engine.RunFor(4.9f);
        Assert.Equal(0f, text.color.a);

        Engine.RunFor(0.85f);
        Assert.InRange(text.color.a, 0.3f, 0.7f);
        Vector3[] shown = text.textInfo.meshInfo[0].mesh.vertices;
        // At least one vertex has moved, and every offset stays within 0.1 in x and y.
        Assert.Contains(shown.Select((v, i) => v - rest[i]), d => d != Vector3.zero);
        Assert.All(shown.Select((v, i) => v - rest[i]), d => Assert.True(Mathf.Abs(d.x) <= 0.1f && Mathf.Abs(d.y) <= 0.1f));
        Engine.RunFor(1.25f);
        Assert.Equal(1f, text.color.a);
        Engine.RunFor(2.1f);
        Assert.Equal(0f, text.color.a);
        // The trigger title stays hidden all that time, because the player has not yet entered its
        // zone.
        Assert.Equal(0f, byTrigger.textMesh.color.a);

        LevelScenes.MoveTo(player, Zone);
        // Four seconds after entry the triggered title is fully visible.
        Engine.RunFor(2f + 1.5f + 0.5f);
        Assert.Equal(1f, byTrigger.textMesh.color.a);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Drops y so that the boat and the player are compared on the horizontal plane only.
    /// </summary>
    static Vector2 Flat(Vector3 v) => new Vector2(v.x, v.z);

    [Fact]
    public void TheBoatLoopsItsWaypointsAndCarriesThePlayerUntilAJump()
    {
        PlayerMovement player = null;
        BoatMovement boat = null;
        LevelScenes.Start(() =>
        {
            // The capsule's bottom starts at y 0.5, the top of the unit-high hull centred on the
            // origin, so the player rests on the boat.
            player = LevelScenes.Player(new Vector3(0, 1.5f, 0));
            var hull = SceneParts.Ground(Vector3.zero, new Vector3(4, 1, 6));
            hull.name = "Boat";
            boat = hull.AddComponent<BoatMovement>();
            boat.player = player.transform;
            // The route ends at the boat's starting point; the later checks show the boat moving
            // on toward the first waypoint again.
            boat.waypoints = new[] { new Vector3(0, 0, 12), new Vector3(12, 0, 12), Vector3.zero }.Select(at =>
            {
                var waypoint = new GameObject("Waypoint").transform;
                waypoint.position = at;
                return waypoint;
            }).ToArray();
        });
        Engine.RunFor(1f);
        // After a second the boat has moved about 3 units toward the first waypoint, and the
        // player has moved with it to within 0.1 units on the horizontal plane.
        Assert.InRange(boat.transform.position.z, 2.5f, 3.5f);
        Assert.True(Vector2.Distance(Flat(boat.transform.position), Flat(player.transform.position)) < 0.1f);

        // The jump lifts the player above y 1.7 while they keep a forward velocity of 1.5 to 3.05,
        // near the boat's pace.
        Engine.Press(KeyCode.Space);
        Engine.RunFor(0.3f);
        var body = player.GetComponent<Rigidbody>();
        Assert.True(player.transform.position.y > 1.7f);
        Assert.InRange(body.velocity.z, 1.5f, 3.05f);
        Engine.Release(KeyCode.Space);

        Engine.RunFor(6.3f);
        // Near (12, 12) by 7.6 s, back near the origin by 12.8 s, and heading out along z again by
        // 14 s.
        Assert.True(Vector2.Distance(new Vector2(12, 12), Flat(boat.transform.position)) < 1.5f);
        Engine.RunFor(5.2f);
        Assert.True(Flat(boat.transform.position).magnitude < 1.5f);
        Engine.RunFor(1.2f);
        Assert.InRange(boat.transform.position.z, 1.5f, 4f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static Vector3 ZoneAt(float z) => new Vector3(0, 1, z);

    /// <summary>
    /// playOnAwake is off, so isPlaying turns true only when a script starts the effect.
    /// </summary>
    static ParticleSystem Particles(string name)
    {
        var particles = new GameObject(name).AddComponent<ParticleSystem>();
        var main = particles.main;
        main.playOnAwake = false;
        return particles;
    }

    /// <summary>
    /// Objects start hidden so that the tests can see a script switch them on.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void TriggerZonesSwapObjectsShakeOnceFadeTheImageAndStartTheStormAndTheFogs()
    {
        PlayerMovement player = null;
        ObjectDisappearOnTrigger swap = null;
        CameraShakeOnTrigger shake = null;
        TriggerFadeImage fade = null;
        TurnOnSandEffect sand = null;
        FogOn fog = null;
        LevelScenes.Start(() =>
        {
            // The zones lie on the centre line at z 10, 20, 30, 40 and -10, so each MoveTo enters
            // one zone.
            player = Level();
            var camera = new GameObject("PlayerCamera").AddComponent<Camera>();
            camera.transform.SetParent(player.transform, false);
            // The shake must return the camera to this rest position, 0.6 above the player.
            camera.transform.localPosition = new Vector3(0, 0.6f, 0);
            swap = LevelScenes.Volume<ObjectDisappearOnTrigger>("Swap", ZoneAt(10), ZoneSize);
            swap.targetObject = new GameObject("OldBridge");
            swap.showObject = Inactive(new GameObject("NewBridge"));
            shake = LevelScenes.Volume<CameraShakeOnTrigger>("Shake", ZoneAt(20), ZoneSize);
            shake.playerCamera = camera;
            fade = LevelScenes.Volume<TriggerFadeImage>("Fade", ZoneAt(30), ZoneSize);
            fade.image = new GameObject("Blackout").AddComponent<Image>();
            Inactive(fade.image.gameObject);
            sand = LevelScenes.Volume<TurnOnSandEffect>("Sand", ZoneAt(40), ZoneSize);
            sand.sandEffect = Particles("SandStorm");
            sand.sandEffectImage = Inactive(new GameObject("SandImage"));
            fog = LevelScenes.Volume<FogOn>("Fog", ZoneAt(-10), ZoneSize);
            fog.fogLeft = Particles("FogLeft");
            fog.fogRight = Particles("FogRight");
            fog.fogMain = Particles("FogMain");
        });

        LevelScenes.MoveTo(player, ZoneAt(10));
        Assert.False(swap.targetObject.activeSelf);
        Assert.True(swap.showObject.activeSelf);

        Transform camera = shake.playerCamera.transform;
        LevelScenes.MoveTo(player, ZoneAt(20));
        // The shake moves the camera by under 0.25 units and within a second ends exactly at rest;
        // a second entry does not shake again.
        Assert.NotEqual(new Vector3(0, 0.6f, 0), camera.localPosition);
        Assert.True(Vector3.Distance(new Vector3(0, 0.6f, 0), camera.localPosition) < 0.25f);
        Engine.RunFor(1f);
        Assert.Equal(new Vector3(0, 0.6f, 0), camera.localPosition);
        LevelScenes.MoveTo(player, Spawn);
        LevelScenes.MoveTo(player, ZoneAt(20));
        Assert.Equal(new Vector3(0, 0.6f, 0), camera.localPosition);

        // The image appears at almost full alpha, is about half faded at 0.5 s, and by 1.1 s is
        // hidden with alpha 0.
        LevelScenes.MoveTo(player, ZoneAt(30));
        Assert.True(fade.image.gameObject.activeSelf);
        Assert.InRange(fade.image.color.a, 0.9f, 1f);
        Engine.RunFor(0.5f);
        Assert.InRange(fade.image.color.a, 0.3f, 0.6f);
        Engine.RunFor(0.6f);
        Assert.False(fade.image.gameObject.activeSelf);
        Assert.Equal(0f, fade.image.color.a);

        LevelScenes.MoveTo(player, ZoneAt(40));
        Assert.True(sand.sandEffect.isPlaying);
        Assert.True(sand.sandEffectImage.activeSelf);

        // The side fogs play first while the main fog waits; 7 s later the side fog objects are
        // off and the main fog is playing.
        LevelScenes.MoveTo(player, ZoneAt(-10));
        Assert.True(fog.fogLeft.isPlaying && fog.fogRight.isPlaying);
        Assert.False(fog.fogMain.isPlaying);
        Engine.RunFor(7f);
        Assert.False(fog.fogLeft.gameObject.activeSelf || fog.fogRight.gameObject.activeSelf);
        Assert.True(fog.fogMain.isPlaying);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheSkyChangesOnceAndTheWallAndPhotoImagesFollowThePlayerAndCamera()
    {
        PlayerMovement player = null;
        SkyboxChanger sky = null;
        FadeImageOnDistance wall = null;
        AddImageToPlayerCamera photo = null;
        LevelScenes.Start(() =>
        {
            player = Level();
            sky = LevelScenes.Volume<SkyboxChanger>("SkyZone", Zone, ZoneSize);
            // At load the test expects this material as RenderSettings.skybox, with _Blend at 0
            // and the new cubemap already in _Tex2.
            sky.skyboxMaterial = new Material(Shader.Find("Skybox/Blended"));
            sky.defaultSkybox = new Cubemap(64, TextureFormat.RGBA32, false);
            sky.newSkybox = new Cubemap(64, TextureFormat.RGBA32, false);
            sky.notificationText = LevelScenes.Text("Notification");
            sky.directionalLight = new GameObject("Sun").AddComponent<Light>();
            sky.initialParticleEffect = Particles("Dust");
            sky.newParticleEffect = Particles("Ash");

            wall = new GameObject("Wall").AddComponent<FadeImageOnDistance>();
            wall.transform.position = new Vector3(0, 1, -20);
            wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 3, 1);
            wall.player = player.transform;
            wall.imageToFade = new GameObject("WallImage").AddComponent<Image>();

            photo = new GameObject("Photo").AddComponent<AddImageToPlayerCamera>();
            photo.playerCamera = new GameObject("PlayerCamera").AddComponent<Camera>();
            photo.myPhoto = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        });
        Material material = sky.skyboxMaterial;
        Assert.Same(material, RenderSettings.skybox);
        Assert.Equal(0f, material.GetFloat("_Blend"));
        Assert.Same(sky.newSkybox, material.GetTexture("_Tex2"));
        Assert.False(sky.notificationText.gameObject.activeSelf);
        Assert.True(sky.initialParticleEffect.isPlaying);

        // Entry shows the notification, and at 1.5 s both the blend and the light intensity are
        // near 0.5.
        LevelScenes.MoveTo(player, Zone);
        Assert.True(sky.notificationText.gameObject.activeSelf);
        Assert.Equal("Skybox changed!", sky.notificationText.text);
        Engine.RunFor(1.5f);
        Assert.InRange(material.GetFloat("_Blend"), 0.4f, 0.6f);
        Assert.InRange(sky.directionalLight.intensity, 0.4f, 0.6f);
        // By 3.1 s the blend is complete, the light is disabled, the notification is hidden and
        // the particle effects have swapped; a second entry does not repeat the change.
        Engine.RunFor(1.6f);
        Assert.Equal(1f, material.GetFloat("_Blend"));
        Assert.False(sky.directionalLight.enabled);
        Assert.False(sky.notificationText.gameObject.activeSelf);
        Assert.False(sky.initialParticleEffect.isPlaying);
        Assert.True(sky.newParticleEffect.isPlaying);
        LevelScenes.MoveTo(player, Spawn);
        LevelScenes.MoveTo(player, Zone);
        Assert.False(sky.notificationText.gameObject.activeSelf);

        // The wall's box spans z -20.5 to -19.5. The image is half faded with the player at -16.5
        // and fully clear at -10.
        LevelScenes.MoveTo(player, new Vector3(0, 1, -16.5f));
        Assert.Equal(0.5f, wall.imageToFade.color.a, 2);
        LevelScenes.MoveTo(player, new Vector3(0, 1, -10));
        Assert.Equal(0f, wall.imageToFade.color.a);

        // The test expects a canvas it did not create, drawn by the photo's camera and scaled with
        // the screen size, holding a 100 by 100 image of the photo at its centre.
        Canvas canvas = Object.FindObjectOfType<Canvas>();
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Same(photo.playerCamera, canvas.worldCamera);
        Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, canvas.GetComponent<CanvasScaler>().uiScaleMode);
        Image image = canvas.GetComponentInChildren<Image>();
        Assert.Same(photo.myPhoto, image.sprite);
        Assert.Equal(new Vector2(100, 100), image.rectTransform.sizeDelta);
        Assert.Equal(Vector2.zero, image.rectTransform.anchoredPosition);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
