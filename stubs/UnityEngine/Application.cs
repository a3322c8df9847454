// Stand-in for the Unity engine (not the engine): Application, Screen, QualitySettings and Cursor hold what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quitRequested;
        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "standin-data");
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit() => quitRequested = true;
    }

    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        static (int w, int h, FullScreenMode mode)? pending;
        internal static void Reset() { width = 1920; height = 1080; fullScreenMode = FullScreenMode.FullScreenWindow; pending = null; }
        // Takes effect at the end of the frame, as in the engine.
        public static void SetResolution(int width, int height, FullScreenMode mode) => pending = (width, height, mode);
        internal static void ApplyPending()
        {
            if (pending == null) return;
            (width, height, fullScreenMode) = pending.Value;
            pending = null;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
