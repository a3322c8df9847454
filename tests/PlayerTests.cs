using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class PlayerTests
{
    static PlayerHp Hp() => Object.FindObjectOfType<PlayerHp>();
    static int Restarts() => Object.FindObjectOfType<RestartCounter>().GetRestartCount();

    static void StartLevel(string level)
    {
        Engine.Reset();
        PlayerLevel.Register();
        Engine.LoadScene(level);
        Engine.Step();
    }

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
        Assert.Equal(0.75f, hp.hpBar.fillAmount);
        Assert.Equal(0f, hp.damageEffect.alpha);
        hp.Heal(50);
        Engine.RunFor(0.4f);
        Assert.Equal(100, hp.GetCurrentHp());
        Assert.Equal(1f, hp.hpBar.fillAmount);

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
        hp.TakeDamage(10);
        Assert.Equal(0, hp.GetCurrentHp());

        Engine.Tap(KeyCode.R);
        Engine.Step(2);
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

        Engine.LoadScene("Level2");
        Engine.Step();
        Assert.Equal(0, Restarts());
        DieAndRestart();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Restarts());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
