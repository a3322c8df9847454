/*
 * Drives the player's health components through scripted frames and checks what the player sees:
 * the damage flash, the HP bar, healing, the death screen, the R restart with its per-level
 * counter, the beer heal that kills unlock, and the low-health SecondWind and LastStand effects.
 * StartLevel gives every test a fresh engine and a loaded level. Hp and Restarts look the live
 * components up on each call, because a restart reloads the scene and replaces the earlier
 * objects. Every test ends by checking that no frame threw.
 */
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using TMPro;
using Xunit;

public class HealthTests
{
    static PlayerHp Hp() => Object.FindObjectOfType<PlayerHp>();
    static int Restarts() => Object.FindObjectOfType<RestartCounter>().GetRestartCount();

    /// <summary>
    /// Clears the engine, registers the player level scenes, loads the named one and steps one
    /// frame before any assertion.
    /// </summary>
    static void StartLevel(string level)
    {
        Engine.Reset();
        PlayerLevel.Register();
        Engine.LoadScene(level);
        Engine.Step();
    }

    /// <summary>
    /// 1000 damage is far above the 100 HP seen here, so the hit kills. One frame lets death take
    /// hold, then R and two frames complete the reload.
    /// </summary>
    static void DieAndRestart()
    {
        Hp().TakeDamage(1000);
        Engine.Step();
        Engine.Tap(KeyCode.R);
        Engine.Step(2);
    }

    [Fact]
    public void DamageFlashesAndDeathStopsThePlayerUntilRRestartsTheCountedLevel()
    {
        StartLevel("Level1");
        PlayerHp hp = Hp();
        hp.TakeDamage(25);
        Engine.Step(3);
        Assert.Equal(75, hp.GetCurrentHp());
        Assert.True(hp.damageEffect.alpha > 0f);
        Assert.True(hp.GetComponent<AudioSource>().isPlaying);
        Engine.RunFor(0.5f);
        // 100 - 25 = 75, so once the bar catches up its fill is 75 / 100 = 0.75, and by 0.5 s the
        // flash has faded to zero.
        Assert.Equal(0.75f, hp.hpBar.fillAmount);
        Assert.Equal(0f, hp.damageEffect.alpha);
        // 75 + 50 would be 125, but the expected 100 shows that healing stops at full HP.
        hp.Heal(50);
        Engine.RunFor(0.4f);
        Assert.Equal(100, hp.GetCurrentHp());
        Assert.Equal(1f, hp.hpBar.fillAmount);

        // 120 damage from 100 HP kills the player: the death video plays, movement and weapons are
        // disabled, the HUD hides and the listener volume drops to 0.
        hp.TakeDamage(120);
        Engine.Step();
        Assert.True(hp.deathVideo.isPlaying);
        Assert.False(hp.GetComponent<PlayerMovement>().enabled);
        Assert.False(hp.GetComponent<GunController>().enabled);
        Assert.False(hp.GetComponent<WeaponManager>().enabled);
        Assert.False(hp.hpBar.gameObject.activeSelf);
        Assert.False(hp.crosshair.activeSelf);
        Assert.False(hp.revolver.activeSelf);
        Assert.Equal(0f, AudioListener.volume);
        // Damage after death leaves HP at 0 rather than below it.
        hp.TakeDamage(10);
        Assert.Equal(0, hp.GetCurrentHp());

        Engine.Tap(KeyCode.R);
        Engine.Step(2);
        // Level1 is at build index 2 here. The reload restores volume, removes the death video and
        // moves the counter to 1.
        Scene level = SceneManager.GetActiveScene();
        Assert.Equal("Level1", level.name);
        Assert.Equal(2, level.buildIndex);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Null(Object.FindObjectOfType<VideoPlayer>());
        Assert.Equal(100, Hp().GetCurrentHp());
        Assert.True(Hp().GetComponent<PlayerMovement>().enabled);
        Assert.Equal(1, Restarts());
        DieAndRestart();
        Assert.Equal(2, Restarts());

        // Loading another level resets the count to 0, and a restart there stays on Level2.
        Engine.LoadScene("Level2");
        Engine.Step();
        Assert.Equal(0, Restarts());
        DieAndRestart();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Restarts());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static KillCounter Kills() => Object.FindObjectOfType<KillCounter>();

    static string PressZ()
    {
        Engine.Tap(KeyCode.Z);
        Engine.Step();
        TMP_Text message = Object.FindObjectOfType<Beer>().messageTMP;
        return message.gameObject.activeSelf ? message.text : null;
    }

    [Fact]
    public void BeerNeedsAKillSinceTheLastDrinkAndLostHpThenHealsItsAmount()
    {
        StartLevel("Level1");
        PlayerHp hp = Hp();
        Beer beer = Object.FindObjectOfType<Beer>();
        GameObject revolver = hp.revolver;
        // No kill has been made yet, so the first press is refused, and the message hides again
        // within 1.1 s.
        Assert.Equal("NOT ENOUGH KILLS", PressZ());
        Engine.RunFor(1.1f);
        Assert.False(beer.messageTMP.gameObject.activeSelf);
        Kills().IncrementKillCount(new GameObject("Cowboy"));
        // With a kill but full HP the beer is refused again, yet the kill is kept, since the later
        // drink works without a new kill.
        Assert.Equal("YOUR HEALTH IS FULL", PressZ());

        hp.TakeDamage(50);
        Engine.RunFor(0.5f);
        Transform cam = beer.playerCamera.transform;
        // A known rotation lets the test check the sway: the camera moves off it, stays within 4.3
        // degrees, and ends exactly on it.
        Quaternion look = cam.rotation = Quaternion.Euler(10, 40, 0);
        PressZ();
        Assert.False(revolver.activeSelf);
        Assert.True(beer.beerObject.activeSelf);
        Engine.RunFor(1.05f);
        Assert.False(beer.beerObject.activeSelf);
        Assert.NotEqual(look, cam.rotation);
        Engine.RunFor(0.1f);
        Assert.True(revolver.activeSelf);
        Engine.RunFor(0.5f);
        Assert.InRange(Vector3.Angle(look * Vector3.forward, cam.forward), 0.01f, 4.3f); // sways around the look
        Engine.RunFor(1.5f);
        Assert.Equal(80, hp.GetCurrentHp()); // 50 + the scene's healAmount of 30
        Engine.RunFor(1f);
        Assert.Equal(look, cam.rotation);
        // The drink used up the kill, so another press is refused.
        Assert.Equal("NOT ENOUGH KILLS", PressZ());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SecondWindHealsAfterTenKillsUnder30PercentAndLastStandBoostsUnder10Percent()
    {
        StartLevel("Level1");
        PlayerHp hp = Hp();
        KillCounter kills = Kills();
        var secondWind = Object.FindObjectOfType<SecondWind>().screenEffectPrefab;
        var lastStand = Object.FindObjectOfType<LastStand>().screenEffectPrefab;
        PlayerMovement move = hp.GetComponent<PlayerMovement>();
        var enemy = new GameObject("Cowboy");
        Object.FindObjectOfType<SecondWind>().OnPlayerDamaged(); // a hit only restarts the count
        // The same enemy is passed twice, and 11 calls still show a count of 10, so a repeated
        // GameObject counts once.
        kills.IncrementKillCount(enemy);
        kills.IncrementKillCount(enemy);
        for (int i = 0; i < 9; i++) kills.IncrementKillCount(new GameObject("Cowboy"));
        Engine.RunFor(0.5f);
        Assert.Equal("10", kills.killCountText.text);
        Assert.Equal(0f, secondWind.alpha);

        // 80 damage leaves 20 of 100 HP, under 30 percent. The effect shows within 0.2 s, and the
        // test expects 15 HP at 0.4 s and 40 HP 2.5 s later.
        hp.TakeDamage(80);
        Engine.RunFor(0.2f);
        Assert.True(secondWind.alpha > 0f);
        Engine.RunFor(0.2f);
        Assert.Equal(15, hp.GetCurrentHp());
        Engine.RunFor(2.5f);
        Assert.Equal(40, hp.GetCurrentHp());

        // 40 - 35 = 5 HP, under 10 percent. moveSpeed reads 10 at 1.1 s, 5 from about 4.1 s to
        // 29.1 s, and 10 again by 36.1 s.
        hp.TakeDamage(35);
        Engine.RunFor(0.2f);
        Assert.True(lastStand.alpha > 0f);
        Engine.RunFor(0.9f);
        Assert.Equal(10f, move.moveSpeed);
        Engine.RunFor(3f);
        Assert.Equal(5f, move.moveSpeed);
        Engine.RunFor(25f);
        Assert.Equal(5f, move.moveSpeed);
        Engine.RunFor(7f);
        Assert.Equal(10f, move.moveSpeed);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
