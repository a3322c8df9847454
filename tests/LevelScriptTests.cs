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

    static PlayerMovement Level()
    {
        LevelScenes.Ground(new Vector3(0, -0.5f, 0), new Vector3(20, 1, 100));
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
        Assert.Equal(10f, npc.floatingImage.anchoredPosition.y);
        Engine.RunFor(0.1f);
        Assert.Equal(-10f, npc.floatingImage.anchoredPosition.y);

        LevelScenes.MoveTo(player, Zone);
        Assert.StartsWith("HARRIS: WHERE AM I?", npc.dialogueText.text);
        Engine.RunFor(5f);
        Assert.StartsWith("ZENVODOR: YOU’VE WOKEN UP", npc.dialogueText.text);
        LevelScenes.MoveTo(player, Spawn);
        Engine.RunFor(56f);
        Assert.Equal("", npc.dialogueText.text);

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
            new GameObject("5thleveldemoV8").AddComponent<Animator>();
            gate = LevelScenes.Volume<DialogueTriggerWithOptions>("Gatekeeper", Zone, ZoneSize);
            gate.dialogueText = LevelScenes.Text("DialogueText");
            gate.selectedDialogueType = DialogueTriggerWithOptions.DialogueType.Type2;
            gate.useDelayBeforeStart = true;
        });
        var area = Object.FindObjectOfType<Animator>();
        LevelScenes.MoveTo(player, Zone);
        Assert.Equal("", gate.dialogueText.text);
        Assert.True(area.GetBool("Area5Anim"));
        Engine.RunFor(1f);
        Assert.StartsWith("NECROMANCER - GATEKEEPER OF PURGATORY: WELCOME", gate.dialogueText.text);
        Engine.RunFor(2f);
        Assert.StartsWith("NECROMANCER - GATEKEEPER OF PURGATORY: I GUARD", gate.dialogueText.text);
        Assert.False(area.GetBool("isAnimating"));
        Engine.RunFor(3.6f);
        Assert.True(area.GetBool("isAnimating"));
        Engine.RunFor(13f);
        Assert.Equal("", gate.dialogueText.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static TextEffectController Title(int level, TextEffectController.ActivationMode mode)
    {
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
        Vector3[] rest = text.textInfo.meshInfo[0].mesh.vertices.ToArray();
        Engine.RunFor(4.9f);
        Assert.Equal(0f, text.color.a);

        Engine.RunFor(0.85f);
        Assert.InRange(text.color.a, 0.3f, 0.7f);
        Vector3[] shown = text.textInfo.meshInfo[0].mesh.vertices;
        Assert.Contains(shown.Select((v, i) => v - rest[i]), d => d != Vector3.zero);
        Assert.All(shown.Select((v, i) => v - rest[i]), d => Assert.True(Mathf.Abs(d.x) <= 0.1f && Mathf.Abs(d.y) <= 0.1f));
        Engine.RunFor(1.25f);
        Assert.Equal(1f, text.color.a);
        Engine.RunFor(2.1f);
        Assert.Equal(0f, text.color.a);
        Assert.Equal(0f, byTrigger.textMesh.color.a);

        LevelScenes.MoveTo(player, Zone);
        Engine.RunFor(2f + 1.5f + 0.5f);
        Assert.Equal(1f, byTrigger.textMesh.color.a);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static Vector2 Flat(Vector3 v) => new Vector2(v.x, v.z);

    [Fact]
    public void TheBoatLoopsItsWaypointsAndCarriesThePlayerUntilAJump()
    {
        PlayerMovement player = null;
        BoatMovement boat = null;
        LevelScenes.Start(() =>
        {
            player = LevelScenes.Player(new Vector3(0, 1.5f, 0));
            var hull = LevelScenes.Ground(Vector3.zero, new Vector3(4, 1, 6));
            hull.name = "Boat";
            boat = hull.AddComponent<BoatMovement>();
            boat.player = player.transform;
            boat.waypoints = new[] { new Vector3(0, 0, 12), new Vector3(12, 0, 12), Vector3.zero }.Select(at =>
            {
                var waypoint = new GameObject("Waypoint").transform;
                waypoint.position = at;
                return waypoint;
            }).ToArray();
        });
        Engine.RunFor(1f);
        Assert.InRange(boat.transform.position.z, 2.5f, 3.5f);
        Assert.True(Vector2.Distance(Flat(boat.transform.position), Flat(player.transform.position)) < 0.1f);

        Engine.Press(KeyCode.Space);
        Engine.RunFor(0.3f);
        var body = player.GetComponent<Rigidbody>();
        Assert.True(player.transform.position.y > 1.7f);
        Assert.InRange(body.velocity.z, 1.5f, 3.05f);
        Engine.Release(KeyCode.Space);

        Engine.RunFor(6.3f);
        Assert.True(Vector2.Distance(new Vector2(12, 12), Flat(boat.transform.position)) < 1.5f);
        Engine.RunFor(5.2f);
        Assert.True(Flat(boat.transform.position).magnitude < 1.5f);
        Engine.RunFor(1.2f);
        Assert.InRange(boat.transform.position.z, 1.5f, 4f);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
