// Stand-in for the Unity engine (not the engine): the host's side, used by the example and the tests only.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        // A clean world: objects, time, input, scenes; PlayerPrefs and persistentDataPath in a fresh folder.
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Screen.Reset();
            Physics.Reset();
            RenderSettings.Reset();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            Application.targetFrameRate = -1;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }

        public static int AddScene(string name, Action build)
        {
            SceneManager.buildList.Add((name, build));
            return SceneManager.buildList.Count - 1;
        }
        public static void LoadScene(string name) => SceneManager.LoadNow(name);
        public static void LoadScene(int buildIndex) => SceneManager.LoadNow(buildIndex);

        // A prefab: an asset object that is not in the scene (no messages, not found) until instantiated.
        // Objects created inside build (children too) belong to the prefab.
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            World.buildingPrefab = true;
            try
            {
                var root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally { World.buildingPrefab = false; }
        }

        public static float FrameTime { get => Time.frameTime; set => Time.frameTime = value; }
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) World.Frame(Time.frameTime);
        }
        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.frameTime - 1e-4);
            Step(Math.Max(frames, 1));
        }

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
        public static void Tap(KeyCode key) => Input.Tap(key);
        public static void MoveMouse(float dx, float dy) => Input.MoveMouse(dx, dy);
        public static void Scroll(float delta) => Input.Scroll(delta);
        public static Vector3 MousePosition { get => Input.mousePosition; set => Input.mousePosition = value; }

        // The particle collision the host would detect: queues the event and sends OnParticleCollision to both sides.
        public static void ParticleHit(ParticleSystem ps, Collider other, Vector3 point, Vector3 normal) => ps.Hit(other, point, normal);

        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;
        public static bool QuitRequested => Application.quitRequested;
        public static int ExceptionCount => World.exceptionCount;
        public static IReadOnlyList<string> Log => World.log;
    }
}
