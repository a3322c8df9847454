// Stand-in for the Unity engine (not the engine): the video player as a clock over a clip's length; nothing is decoded.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // Not Unity API: a VideoClip asset can't be loaded here, so the host makes one with its length.
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
        public double length { get; }
    }

    // Time runs with unscaled frame time; at the clip's end loopPointReached fires and it stops unless looping.
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        List<ushort> mutedTracks = new List<ushort>();

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        public void Play()
        {
            if (clip == null) return;
            if (time >= clip.length) time = 0;
            isPlaying = true;
        }
        public void Stop() { isPlaying = false; time = 0; }
        public void SetDirectAudioMute(ushort trackIndex, bool mute)
        {
            mutedTracks.Remove(trackIndex);
            if (mute) mutedTracks.Add(trackIndex);
        }
        public bool GetDirectAudioMute(ushort trackIndex) => mutedTracks.Contains(trackIndex);

        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() => Stop();
        internal override void EngineUpdate()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (isLooping && clip.length > 0) time %= clip.length;
            else { time = clip.length; isPlaying = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
