/*
 * Builds one level of audio components around a kinematic player box and moves that box between
 * spots to check how each source reacts. It covers distance-based music and ambient volume, a
 * music zone that fades in its own source, a hum that follows walls, steam and drip sounds, menu
 * music, and a trigger that silences everything until the scene reloads. The scene builder assigns
 * the test's local variables, so after each reload they point at the rebuilt objects.
 */
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Builds a mono clip at 44100 Hz; for example, 0.3 s gives 13230 samples.
    /// </summary>
    static AudioClip Clip(float seconds) => AudioClip.Create("Clip", (int)(44100 * seconds), 1, 44100, false);

    static T At<T>(string name, Vector3 position) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// playOnAwake is off, so only the component under test starts the source.
    /// </summary>
    static AudioSource Source(string name, Vector3 position)
    {
        var source = At<AudioSource>(name, position);
        source.playOnAwake = false;
        source.clip = Clip(1f);
        return source;
    }

    /// <summary>
    /// Builds a 2×2×2 trigger box, named after T, that carries a T.
    /// </summary>
    static BoxCollider Zone<T>(Vector3 position) where T : Component
    {
        var zone = At<BoxCollider>(typeof(T).Name, position);
        zone.isTrigger = true;
        zone.size = new Vector3(2, 2, 2);
        zone.gameObject.AddComponent<T>();
        return zone;
    }

    [Fact]
    public void MusicAndSoundZonesFollowThePlayer()
    {
        Engine.Reset();
        Transform player = null;
        AudioSource menuMusic = null, music = null, ambient = null, hum = null, steam = null, drip = null;
        ParticleSystem drops = null;
        Engine.AddScene("Level", () =>
        {
            player = At<BoxCollider>("Player", Vector3.zero).transform;
            player.tag = "Player";
            // The body is kinematic so positions set by the test hold, and its BoxCollider lets it
            // enter the trigger zones.
            player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            menuMusic = Source("MenuMusic", Vector3.zero);
            menuMusic.gameObject.AddComponent<MainMenuMusic>().audioSource = menuMusic;
            // This MainMenuMusic has no audioSource assigned.
            new GameObject("NoMusic").AddComponent<MainMenuMusic>();
            var manager = At<MusicManager>("MusicManager", Vector3.zero);
            (manager.musicSource, manager.player, manager.musicPoint) = (music = Source("Music", Vector3.zero), player, new GameObject("Point").transform);
            manager.musicPoint.position = new Vector3(20, 0, 0);
            music.maxDistance = 50;
            ambient = Source("Wind", new Vector3(0, 0, 2));
            var wind = ambient.gameObject.AddComponent<AmbientSoundWithDistance>();
            (wind.player, wind.minVolume) = (player, 0.2f);
            var zone = Zone<SmoothMusicTrigger>(new Vector3(10, 0, 0)).GetComponent<SmoothMusicTrigger>();
            zone.musicClip = Clip(5f);
            Zone<SoundTrigger>(new Vector3(-10, 0, 0));
            At<BoxCollider>("Wall", new Vector3(2f, 0, 0)).tag = "Wall";
            At<BoxCollider>("Matrix", new Vector3(0, 0, -1f)).tag = "Matrix";
            hum = Source("Hum", Vector3.zero);
            hum.volume = 0.8f;
            var walls = hum.gameObject.AddComponent<DynamicSoundManager>();
            walls.player = player;
            steam = At<ParticleSystem>("Steam", Vector3.zero).gameObject.AddComponent<AudioSource>();
            steam.gameObject.AddComponent<SteamParticleSound>().steamSound = Clip(2f);
            drops = At<ParticleSystem>("Drops", new Vector3(0, 0, 25));
            drip = drops.gameObject.AddComponent<AudioSource>();
            var dropSound = drops.gameObject.AddComponent<ParticleSoundOnCollision>();
            (dropSound.player, dropSound.theSoundOfADrop) = (player, Clip(0.3f));
        });
        Engine.LoadScene("Level");
        Engine.Step(2);

        // The test expects this logged error text; NoMusic is the only MainMenuMusic left without
        // an audioSource.
        Assert.Contains("Error: AudioSource не назначен в инспекторе!", Engine.Log);
        // These are the starting volumes, with the player 20 units from the music point and 2
        // units from the wind source.
        Assert.Equal(0.6f, music.volume, 3);
        Assert.Equal(0.68f, ambient.volume, 3);
        Assert.True(ambient.isPlaying && steam.isPlaying && steam.loop && steam.spatialBlend == 1f);
        Assert.True(hum.isPlaying);
        // The hum is expected halfway between the player and the Matrix-tagged box at z −1.
        Assert.Equal(new Vector3(0, 0, -0.5f), hum.transform.position);
        Engine.RunFor(1.5f);
        // Simulates a drop particle hitting the player's collider.
        Engine.ParticleHit(drops, player.GetComponent<Collider>(), player.position, Vector3.up);
        Assert.True(drip.isPlaying);
        Assert.True(menuMusic.isPlaying && menuMusic.loop);
        Assert.InRange(hum.volume, 0.6f, 0.8f);
        // Back at the wall while the hum still fades out: it fades in again.
        player.position = new Vector3(0, 10, 0);
        Engine.Step(10);
        player.position = Vector3.zero;
        Engine.RunFor(2.5f);
        Assert.True(hum.volume > 0.6f);

        // Inside the music zone, its source starts low and reaches full volume within 2 s.
        // Meanwhile the main music goes to 0.8, the wind drops to its 0.2 minimum, and the hum
        // fades out and then stops.
        player.position = new Vector3(10, 0, 0);
        Engine.Step(10);
        var zoneMusic = GameObject.Find("SmoothMusicTrigger").GetComponent<AudioSource>();
        Assert.True(zoneMusic.isPlaying);
        Assert.InRange(zoneMusic.volume, 0.01f, 0.3f);
        Engine.RunFor(2f);
        Assert.Equal(1f, zoneMusic.volume);
        Assert.Equal(0.8f, music.volume, 3);
        Assert.Equal(0.2f, ambient.volume, 3);
        Assert.InRange(hum.volume, 0f, 0.1f);
        Engine.RunFor(1f);
        Assert.False(hum.isPlaying);

        // Runs twice, so the trigger and the restart are checked on the reloaded scene as well as
        // the first one.
        for (int restart = 0; restart < 2; restart++)
        {
            player.position = new Vector3(-10, 0, 0);
            Engine.Step(3);
            // Inside the SoundTrigger zone, every source is muted and stopped.
            Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.True(s.mute && !s.isPlaying));
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            Engine.Step(2);
            Assert.True(ambient.isPlaying && !ambient.mute);
        }
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
