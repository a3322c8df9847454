/*
 * Builds menu and level scenes in Engine and checks the visual layer. The graphics buttons in
 * MainMenu and GameSettings must reach every post-process effect and shader manager, save their
 * state and keep it across a scene load through one GraphicsManager. The M key swaps renderer
 * materials to a PSX shader and back. Each link component must open its own address. The text,
 * image, sprite and dropdown effects must change the objects they drive over time. Fields that are
 * private in the components are filled through Set, by reflection.
 */
using System.Linq;
using PSXShaderKit;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuScenes;

public class UiEffectTests
{
    // What the Inspector sets in a [SerializeField] private field.
    static void Set(object target, params object[] fieldsAndValues)
    {
        // Reads the array as name, value pairs, so an odd length would fail on the missing value.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            target.GetType().GetField((string)fieldsAndValues[i], System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(target, fieldsAndValues[i + 1]);
    }

    /// <summary>
    /// The enabled flags of all PSXPostProcessEffect components come first, then those of all
    /// PSXShaderManager components, so the expected arrays below read effects, then managers.
    /// </summary>
    static bool[] Effects() => Object.FindObjectsOfType<PSXPostProcessEffect>().Select(e => e.enabled)
        .Concat(Object.FindObjectsOfType<PSXShaderManager>().Select(e => e.enabled)).ToArray();

    [Fact]
    public void GraphicsSwitchesAreSavedAndAppliedToEveryEffectAndMSwapsMaterials()
    {
        Engine.Reset();
        Register();
        Engine.LoadScene("MainMenu");
        // A second effect that the menu scene does not own, so the button must reach every effect
        // in the scene, not only one it holds.
        new GameObject("Second Camera").AddComponent<PSXPostProcessEffect>();
        Engine.Step();
        var menu = Object.FindObjectOfType<MainMenu>();
        menu.OnDisablePSXEffectButtonClicked();
        // Three flags: the two post-process effects, now off, and the shader manager, still on.
        Assert.Equal(new[] { false, false, true }, Effects());
        menu.OnDisablePSXShaderManagerButtonClicked();
        Assert.Equal(new[] { false, false, false }, Effects());
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("PSXEffectEnabled"), PlayerPrefs.GetInt("PSXShaderManagerEnabled")));

        var manager = GraphicsManager.Instance;
        Engine.LoadScene("Level1");
        // Checked before the first frame of Level: its effects are expected to be off already. The
        // second camera belonged to MainMenu, so only two flags remain.
        Assert.Equal(new[] { false, false }, Effects());
        Engine.Step();
        // The GraphicsManager from the menu must be the only one in Level, and the same instance.
        Assert.Same(manager, Object.FindObjectsOfType<GraphicsManager>().Single());
        var settings = Object.FindObjectOfType<GameSettings>();
        settings.OnEnablePSXEffectButtonClicked();
        settings.OnEnablePSXShaderManagerButtonClicked();
        Assert.Equal(new[] { true, true }, Effects());
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("PSXEffectEnabled"), PlayerPrefs.GetInt("PSXShaderManagerEnabled")));

        // Local helpers: a Standard material with a given name and color, and a renderer holding
        // it.
        Material Mat(string name, Color color) => new Material(Shader.Find("Standard")) { name = name, color = color };
        Renderer Thing(string name, Material material)
        {
            var r = new GameObject(name).AddComponent<MeshRenderer>();
            r.sharedMaterial = material;
            return r;
        }
        Material brick = Mat("Brick", Color.red), sky = Mat("Sky", Color.blue);
        Renderer wall = Thing("Wall", brick), dome = Thing("Dome", sky);
        // A renderer with no material, which the switcher must pass over without an exception.
        Thing("Empty", null);
        var switcher = new GameObject("Switcher").AddComponent<PSXShaderSwitcherWithExclusions>();
        switcher.psxShader = Shader.Find("PSX/Lit");
        // The exclusion list holds a different Material instance that only shares the name and
        // color slot with the dome's material, plus a null entry; the dome is still expected to
        // keep its own material.
        switcher.excludedMaterials = new[] { Mat("Sky", Color.white), null };
        Engine.Step();
        Engine.Tap(KeyCode.M);
        Engine.Step();
        // After one M press the wall uses the PSX shader, keeps its red color and has
        // _ObjectDithering set to 1.
        Assert.Same(switcher.psxShader, wall.sharedMaterial.shader);
        Assert.Equal(Color.red, wall.sharedMaterial.color);
        Assert.Equal(1f, wall.sharedMaterial.GetFloat("_ObjectDithering"));
        Assert.Same(sky, dome.sharedMaterial);
        Engine.Tap(KeyCode.M);
        Engine.Step();
        // A second M press must give back the very same original material instance, not a copy.
        Assert.Same(brick, wall.sharedMaterial);

        var camera = Object.FindObjectOfType<Camera>().gameObject;
        var ps1 = camera.AddComponent<BelveVia_PS1Effect>();
        ps1.ps1Shader = Shader.Find("BelveVia/PS1");
        // Added only so that its start-up runs on the camera; the test asks no more of it than
        // that it raises no exception.
        camera.AddComponent<PixelationEffect>();
        Engine.Step();
        ps1.ToggleEffect(false);
        Assert.False(ps1.enabled);
        ps1.ToggleEffect(true);
        Assert.True(ps1.enabled);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EachLinkButtonOpensItsOwnAddress()
    {
        Engine.Reset();
        var links = new GameObject("Links");
        // Each component is added to the same object and opened once, so the log holds ten URLs in
        // this order.
        links.AddComponent<OpenContact1>().OpenLink();
        links.AddComponent<OpenAllLinks>().OpenLink();
        links.AddComponent<OpenDiscordLink>().OpenLink();
        links.AddComponent<OpenTelegramLink>().OpenLink();
        links.AddComponent<OpenTelegramLinkRU>().OpenLink();
        links.AddComponent<OpenTikTokLink>().OpenLink();
        links.AddComponent<OpenTwitchLink>().OpenLink();
        links.AddComponent<OpenXLink>().OpenLink();
        links.AddComponent<OpenYouTubeEvvatixLink>().Openlink();
        links.AddComponent<OpenYouTubeZenvoDorLink>().OpenLink();
        Assert.Equal(10, Engine.OpenedUrls.Distinct().Count());
        // The first, the contact link, must be a mailto address with a subject and a body; all the
        // others must be https.
        Assert.Matches(@"^mailto:\S+@\S+\?subject=\S+&body=\S+$", Engine.OpenedUrls[0]);
        Assert.All(Engine.OpenedUrls.Skip(1), u => Assert.StartsWith("https://", u));
    }

    [Fact]
    public void TextAndImageEffectsChangeWhatTheyDrive()
    {
        Engine.Reset();
        GameObject canvas = null;
        TMP_Text label = null, title = null, result = null;
        TextHoverEffect hover = null;
        FloatingImage floating = null;
        TiltUI tilt = null;
        SkewUIElement skew = null;
        CanvasGroup fade = null;
        GameObject[] sprites = null;
        DropdownSample dropdowns = null;
        TMP_Dropdown plain = null, withPlaceholder = null;
        // The whole UI is built inside the scene builder so that every component's Start runs on
        // the first Step after the load.
        Engine.AddScene("Menu", () =>
        {
            canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            TMP_Text Text(string name, string text)
            {
                var t = Child(canvas, name).AddComponent<TextMeshProUGUI>();
                t.text = text;
                ((RectTransform)t.transform).sizeDelta = new Vector2(300, 50);
                return t;
            }
            label = Text("Play", "PLAY");
            hover = label.gameObject.AddComponent<TextHoverEffect>();
            hover.tmpText = label;
            // 4410 samples at 44100 Hz make a 0.1 s clip, short enough to end within the steps
            // below.
            hover.hoverSound = AudioClip.Create("Hover", 4410, 1, 44100, false);
            var glitch = canvas.AddComponent<GlitchingTextEffect>();
            // All three phrase prefab slots share one prefab whose object is named Phrase, which
            // lets the phrases be found by name below.
            glitch.tmpTextPrefab1 = glitch.tmpTextPrefab2 = glitch.tmpTextPrefab3 = Engine.Prefab("Phrase", p => p.AddComponent<TextMeshProUGUI>()).GetComponent<TMP_Text>();
            title = Text("Title", "DESCENT");
            title.gameObject.AddComponent<GradientTextAngle>();
            floating = Child(canvas, "Logo").AddComponent<FloatingImage>();
            floating.gameObject.AddComponent<Image>();
            tilt = Child(canvas, "Tilt").AddComponent<TiltUI>();
            (tilt.tiltAngleX, tilt.tiltAngleY, tilt.tiltAngleZ) = (5, 0, 15);
            skew = Child(canvas, "Skew").AddComponent<SkewUIElement>();
            skew.transform.localPosition = new Vector3(0, 2, 0);
            fade = Child(canvas, "Fade").AddComponent<CanvasGroup>();
            fade.gameObject.AddComponent<FadeOutImage>();
            // Starts at 0.2; after the first frame the fade is expected to have reset it to 1.
            fade.alpha = 0.2f;
            sprites = new[] { Child(canvas, "Cat"), Child(canvas, "Dog") };
            foreach (var s in sprites) s.SetActive(false);
            var spawner = Child(canvas, "Spawner").AddComponent<RandomSpriteSpawner>();
            // Interval 1 s each way, so spawns come at a fixed pace; move, display and return take
            // 0.5 s each, so a shown sprite is back and hidden 1.5 s after it appears.
            Set(spawner, "spawnObjects", sprites, "initialPositions", new[] { new Vector3(0, -100), new Vector3(0, -100) },
                "targetPositions", new[] { new Vector3(0, 50), new Vector3(0, 50) }, "minSpawnInterval", 1f, "maxSpawnInterval", 1f,
                "moveDuration", 0.5f, "displayTime", 0.5f, "returnDuration", 0.5f);
            // A spawner with sprites but no positions, which is expected to log the error checked
            // after loading instead of throwing.
            Set(Child(canvas, "Broken").AddComponent<RandomSpriteSpawner>(), "spawnObjects", sprites);
            dropdowns = new GameObject("Dropdowns").AddComponent<DropdownSample>();
            result = Text("Result", "");
            TMP_Dropdown Dropdown(Graphic placeholder)
            {
                var d = Child(canvas, "Dropdown").AddComponent<TMP_Dropdown>();
                d.placeholder = placeholder;
                d.AddOptions(new System.Collections.Generic.List<string> { "A", "B", "C" });
                // -1 stands for no choice yet, so the first button click below must report the
                // missing selection.
                d.value = -1;
                return d;
            }
            // The result label is both the output text and the placeholder of the second dropdown.
            Set(dropdowns, "text", result, "dropdownWithoutPlaceholder", plain = Dropdown(null), "dropdownWithPlaceholder", withPlaceholder = Dropdown(result));
        });
        Engine.LoadScene("Menu");
        Engine.Step();

        Assert.Contains(Engine.Log, l => l.StartsWith("Error: Недостаточно данных"));
        Assert.Equal(1f, fade.alpha);
        Assert.Equal(Quaternion.Euler(5, 0, 15), tilt.transform.localRotation);
        // With y = 2 and the element skewed by 30 degrees, x is expected to be tan(30°) × 2 ≈
        // 1.155, compared to three decimals.
        Assert.Equal(Mathf.Tan(30 * Mathf.Deg2Rad) * 2, skew.transform.localPosition.x, 3);
        var phrases = canvas.GetComponentsInChildren<TMP_Text>().Where(t => t.name.StartsWith("Phrase")).ToArray();
        // The glitch effect is expected to have one to three phrases out, each in capitals with a
        // final punctuation mark, the first placed as the canvas's first child.
        Assert.InRange(phrases.Length, 1, 3);
        Assert.All(phrases, p => Assert.Matches(@"^[A-Z' —]+[.!?]$", p.text));
        Assert.Equal(0, phrases[0].transform.GetSiblingIndex());
        Color32[] Colors() => title.textInfo.meshInfo[0].mesh.colors32;
        Color32[] gradient = Colors();
        // More than four distinct vertex colors shows that a gradient, not one flat color, is
        // applied to the title.
        Assert.True(gradient.Distinct().Count() > 4);

        hover.OnMouseEnter();
        Assert.Equal(Color.green, label.color);
        var uiSound = GameObject.Find("UIAudioSource").GetComponent<AudioSource>();
        Assert.True(uiSound.isPlaying && uiSound.ignoreListenerPause);
        // After three frames a second hover enters, and 0.07 s later the short clip must not be
        // playing.
        Engine.Step(3);
        hover.OnMouseEnter();
        Engine.RunFor(0.07f);
        Assert.False(uiSound.isPlaying);
        Engine.RunFor(0.2f);
        // Held hover grows the label to 1.05 and moves it off its rest position; leaving restores
        // white and zero at once, and the scale eases back to 1 within 0.25 s.
        Assert.Equal(new Vector3(1.05f, 1.05f, 1.05f), label.transform.localScale);
        Assert.NotEqual(Vector3.zero, label.transform.localPosition);
        hover.OnMouseExit();
        Assert.Equal((Color.white, Vector3.zero), (label.color, label.transform.localPosition));
        Engine.RunFor(0.25f);
        Assert.Equal(Vector3.one, label.transform.localScale);

        // The gradient's colors are expected to have moved since the first frame.
        Assert.NotEqual(gradient, Colors());
        Assert.NotEqual(Quaternion.identity, floating.transform.rotation);
        Assert.NotEqual(Vector3.one, floating.transform.localScale);
        floating.enabled = false;
        // Disabling the floating image must reset both rotation and scale on the spot.
        Assert.Equal((Quaternion.identity, Vector3.one), (floating.transform.rotation, floating.transform.localScale));
        // From here a sprite is shown, reaches its target of (0, 50) and is hidden again, while
        // the fade runs from 1 down to 0.
        Engine.RunFor(0.5f);
        var shown = sprites.Single(s => s.activeSelf);
        Assert.InRange(fade.alpha, 0.3f, 0.6f);
        Engine.RunFor(0.6f);
        Assert.Equal(new Vector2(0, 50), ((RectTransform)shown.transform).anchoredPosition);
        Assert.Equal(0f, fade.alpha);
        Engine.RunFor(1.4f);
        Assert.All(sprites, s => Assert.False(s.activeSelf));
        // The glitch phrases are destroyed by now; the Unity equality override makes a destroyed
        // object compare as false.
        Assert.All(phrases, p => Assert.False(p));

        dropdowns.OnButtonClick();
        Assert.Equal("Error: Please make a selection", result.text);
        plain.value = 2;
        withPlaceholder.value = 1;
        // The output joins the two chosen indices as "plain - withPlaceholder", here 2 and 1.
        dropdowns.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", result.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
