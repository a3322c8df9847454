/*
 * Checks the level's secret interactions on a PlayerRig: a note opened by walking into it, a bone
 * handed over at a spot to reveal a dog, and a key code that shows hidden buttons. Thing builds
 * the trigger boxes these use, tagged so the player's scripts can tell them apart. The tests move
 * the player by key presses or by placing the body, call the animation-end handler themselves, and
 * check panels, fades, cursor state, a quit request and that no exception was raised.
 */
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneParts;

public class SecretTests
{
    /// <summary>
    /// Builds a trigger BoxCollider with a tag at a position; being a trigger, it blocks nothing
    /// and only raises trigger events when entered.
    /// </summary>
    static GameObject Thing(string name, string tag, Vector3 at)
    {
        var go = new GameObject(name);
        go.tag = tag;
        go.transform.position = at;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    [Fact]
    public void WalkingIntoANoteOpensItWithFadesAndCloseLocksTheCursor()
    {
        NotePanelController note = null;
        var rig = PlayerRig.Load(r =>
        {
            // The note sits 4 units ahead on +z, within reach of half a second's walk.
            note = Thing("Note", "Untagged", new Vector3(0, 1, 4)).AddComponent<NotePanelController>();
            note.notePanel = Child(r.canvas, "NotePanel", typeof(RectTransform));
            note.closeButton = Child(note.notePanel, "Close").AddComponent<Button>();
            note.noteText = Child(note.notePanel, "Text").AddComponent<TextMeshProUGUI>();
            note.photo = Child(note.notePanel, "Photo").AddComponent<Image>();
            // The player must be given the note controllers it can open.
            r.player.notePanelControllers = new[] { note };
        });
        Engine.Step(5);
        Assert.False(note.notePanel.activeSelf);
        Engine.Press(KeyCode.W);
        Engine.RunFor(0.5f);
        Engine.Release(KeyCode.W);
        Assert.True(note.notePanel.activeSelf);
        Engine.RunFor(0.3f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // 0.3 s in, the photo is partway through its fade and the text partway up from −200.
        Assert.True(note.photo.color.a > 0f && note.photo.color.a < 1f);
        Assert.True(note.noteText.rectTransform.anchoredPosition.y > -200f);
        Engine.RunFor(2f);
        // After 2 more seconds the fades are done, and the cursor stays free while the note is
        // open.
        Assert.Equal(1f, note.noteText.color.a);
        Assert.Equal(Vector2.zero, note.photo.rectTransform.anchoredPosition);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        note.closeButton.onClick.Invoke();
        // Closing fades out: at 0.5 s the photo is still partly visible. By 1.1 s the panel is
        // hidden, the photo is reset to alpha 0 at (0, −200) for the next open, and the cursor is
        // locked again.
        Engine.RunFor(0.5f);
        Assert.True(note.photo.color.a < 1f);
        Engine.RunFor(0.6f);
        Assert.False(note.notePanel.activeSelf);
        Assert.Equal(0f, note.photo.color.a);
        Assert.Equal(new Vector2(0, -200), note.photo.rectTransform.anchoredPosition);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheBoneGivenAtItsSpotRevealsTheDogAndRWithTheDogQuits()
    {
        HandInteraction hand = null;
        ShowSecretItem secret = null;
        var rig = PlayerRig.Load(r =>
        {
            hand = r.player.gameObject.AddComponent<HandInteraction>();
            GameObject camera = r.look.gameObject;
            hand.hand = Child(camera, "Hand");
            hand.handAnimator = hand.hand.AddComponent<Animator>();
            hand.handBone = Child(hand.hand, "HandBone");
            hand.handDog = Child(hand.hand, "HandDog");
            hand.textfordog = Child(r.canvas, "DogText").AddComponent<TextMeshProUGUI>();
            hand.fadeCanvasGroup = Child(r.canvas, "Fade").AddComponent<CanvasGroup>();
            hand.handDestroyerAudio = r.player.gameObject.AddComponent<AudioSource>();
            hand.handDestroyerAudio.clip = AudioClip.Create("HandDestroyer", 44100, 1, 44100, false);
            hand.handDestroyerAudio.playOnAwake = false;
            hand.putDownSpot = new GameObject("PutDownSpot");
            hand.putDownSpot.transform.position = new Vector3(0, 0, 20);
            // The loose bone is 3 units ahead; walking onto it puts a bone in the hand and removes
            // this one from the scene.
            Thing("Bone", "Bone", new Vector3(0, 1, 3));

            secret = new GameObject("SecretItem").AddComponent<ShowSecretItem>();
            // The same object serves as the placed bone and the hand's prefab, and both scripts
            // share the put-down spot at z 20.
            secret.bone = hand.bonePrefab = Thing("GivenBone", "Untagged", new Vector3(0, 0.2f, 20));
            secret.dog = Thing("Dog", "Dog", new Vector3(1.5f, 1, 20));
            secret.text = Child(r.canvas, "SecretText").AddComponent<TextMeshProUGUI>();
            secret.putDownSpot = hand.putDownSpot;
        });
        Engine.Step(5);
        // Before the hand-over, both the dog and the placed bone are hidden.
        Assert.False(secret.dog.activeSelf || secret.bone.activeSelf);
        Engine.Press(KeyCode.W);
        Engine.RunFor(0.3f);
        Engine.Release(KeyCode.W);
        Engine.RunFor(1f);
        Assert.True(hand.handBone.activeSelf);
        Assert.False(GameObject.Find("Bone"));
        Assert.True(hand.handAnimator.GetBool("HandHold"));

        // Away from the spot the give plays but the bone stays; the animation's end event restores the hold.
        Engine.Tap(KeyCode.G);
        Engine.Step();
        // The test calls the animation's end handler itself.
        hand.OnHandGiveComplete();
        Assert.True(hand.handBone.activeSelf && hand.handAnimator.GetBool("HandHold"));

        // The body is moved to the spot, which puts the placed bone and the dog (x 1.5, z 20)
        // within reach.
        rig.body.transform.position = new Vector3(0, 1, 20);
        Engine.Tap(KeyCode.G);
        Engine.Step(2);
        hand.OnHandGiveComplete();
        Assert.False(hand.handBone.activeSelf || hand.handAnimator.GetBool("HandHold"));
        Assert.True(secret.bone.activeSelf && secret.dog.activeSelf && secret.text.gameObject.activeSelf);

        // A further G with the dog nearby takes it into the hand.
        Engine.Tap(KeyCode.G);
        Engine.Step(2);
        Assert.True(hand.handDog.activeSelf && hand.textfordog.gameObject.activeSelf);
        Assert.False(secret.dog.activeSelf);
        // The secret text is hidden again within 7 s.
        Engine.RunFor(7f);
        Assert.False(secret.text.gameObject.activeSelf);

        Engine.Tap(KeyCode.R);
        Engine.RunFor(1.5f);
        // R fades the screen: the fade is about half done at 1.5 s with the sound playing, and
        // complete by 3.1 s, when a quit is requested.
        Assert.True(hand.fadeCanvasGroup.alpha > 0.4f && hand.fadeCanvasGroup.alpha < 0.6f);
        Assert.True(hand.handDestroyerAudio.isPlaying);
        Assert.False(Engine.QuitRequested);
        Engine.RunFor(1.6f);
        Assert.Equal(1f, hand.fadeCanvasGroup.alpha);
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheSecretCodeIsRecognisedAfterStrayKeysAndShowsTheButtonsForFiveSeconds()
    {
        KeyCombinationActivator code = null;
        PlayerRig.Load(r =>
        {
            code = new GameObject("Secret").AddComponent<KeyCombinationActivator>();
            code.buttons = new[] { Child(r.canvas, "Hidden1").AddComponent<Button>(), Child(r.canvas, "Hidden2").AddComponent<Button>() };
            foreach (var button in code.buttons) button.gameObject.SetActive(false);
        });
        // Types letters one frame apart; each letter parses to the KeyCode of the same name.
        void Type(string keys)
        {
            foreach (char c in keys)
            {
                Engine.Tap((KeyCode)System.Enum.Parse(typeof(KeyCode), c.ToString()));
                Engine.Step();
            }
        }
        Type("DWSAWD");
        Assert.False(code.buttons[0].gameObject.activeSelf);
        Type("WSAWDS");
        // The buttons appear only after the second run of keys, and they hide again within 5.1 s.
        Assert.True(code.buttons[0].gameObject.activeSelf && code.buttons[1].gameObject.activeSelf);
        Engine.RunFor(5.1f);
        Assert.False(code.buttons[1].gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
