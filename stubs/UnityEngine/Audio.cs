// Stand-in for the Unity engine (not the engine): audio sources, clips and the listener.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    // Plays nothing aloud: playback is a clock that runs in real (unscaled) frame time, held while paused
    // or while the listener is paused (unless ignoreListenerPause).
    public class AudioSource : Behaviour
    {
        AudioClip source;
        float vol = 1f, blend, position;
        bool playing, paused;
        List<float> oneShotsLeft = new List<float>();

        public AudioClip clip
        {
            get => source;
            set { if (value != source) { playing = false; position = 0; } source = value; }
        }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }
        public float spatialBlend { get => blend; set => blend = Mathf.Clamp01(value); }
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => !paused && (playing || oneShotsLeft.Count > 0);

        public void Play()
        {
            if (!Playable() || source == null) return;
            playing = true; paused = false; position = 0;
        }
        public void Stop() { playing = paused = false; position = 0; oneShotsLeft.Clear(); }
        public void Pause() { if (playing || oneShotsLeft.Count > 0) paused = true; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (Playable()) oneShotsLeft.Add(clip.length);
        }
        bool Playable()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() => Stop();
        internal override void EngineUpdate()
        {
            if (paused || (AudioListener.pause && !ignoreListenerPause)) return;
            float dt = Time.unscaledDeltaTime;
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
                if ((oneShotsLeft[i] -= dt) <= 0) oneShotsLeft.RemoveAt(i);
            if (!playing || source == null) return;
            position += dt;
            if (position < source.length) return;
            if (loop && source.length > 0) position %= source.length;
            else { playing = false; position = 0; }
        }
    }
}
