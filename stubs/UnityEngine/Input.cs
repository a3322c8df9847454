// Stand-in for the Unity engine (not the engine): keyboard and mouse input as the host feeds it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        static float mouseX, mouseY, scroll;

        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear();
            mouseX = mouseY = scroll = 0; mousePosition = Vector3.zero;
        }
        internal static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); releaseAfterFrame.Remove(k); }
        internal static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        internal static void Tap(KeyCode k) { Press(k); releaseAfterFrame.Add(k); }
        internal static void MoveMouse(float dx, float dy) { mouseX += dx; mouseY += dy; mousePosition += new Vector3(dx, dy, 0); }
        internal static void Scroll(float d) => scroll += d;

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            mouseX = mouseY = scroll = 0;
            foreach (KeyCode k in releaseAfterFrame) Release(k);
            releaseAfterFrame.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        static float Pair(KeyCode neg, KeyCode pos, KeyCode neg2, KeyCode pos2)
            => (GetKey(pos) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg) || GetKey(neg2) ? 1f : 0f);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow);
                case "Vertical": return Pair(KeyCode.S, KeyCode.W, KeyCode.DownArrow, KeyCode.UpArrow);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                case "Mouse ScrollWheel": return scroll;
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
        /// <summary>
        /// There is no smoothing here: the keyboard axes jump straight between -1, 0 and 1, where
        /// Unity's GetAxis ramps toward them over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static bool GetButton(string buttonName) => GetKey(Button(buttonName));
        public static bool GetButtonDown(string buttonName) => GetKeyDown(Button(buttonName));
        public static bool GetButtonUp(string buttonName) => GetKeyUp(Button(buttonName));
        /// <summary>
        /// Each button maps to a single key here. Unity's default input settings also bind Fire1 to
        /// left Ctrl and Fire2 to left Alt, and those keys do not count in this stub.
        /// </summary>
        static KeyCode Button(string name)
        {
            switch (name)
            {
                case "Jump": return KeyCode.Space;
                case "Fire1": return KeyCode.Mouse0;
                case "Fire2": return KeyCode.Mouse1;
                case "Cancel": return KeyCode.Escape;
                case "Submit": return KeyCode.Return;
                default: throw new System.ArgumentException("Input Button " + name + " is not setup.");
            }
        }
    }
}
