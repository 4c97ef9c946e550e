// Stand-in for the Unity engine: Input, the pointer and keys that the host feeds between frames; a
// press or release is seen in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
    }

    public static class Input
    {
        static Vector3 pointer;
        static bool held;
        static int downFrame = -1, upFrame = -1;
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get { return pointer; } }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return keyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }

        internal static void Press(Vector3 position) { pointer = position; held = true; downFrame = Time.frameCount + 1; }
        internal static void Move(Vector3 position) { pointer = position; }
        internal static void Release(Vector3 position) { pointer = position; held = false; upFrame = Time.frameCount + 1; }
        internal static void PressKey(KeyCode key) { keyFrames[key] = Time.frameCount + 1; }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            held = false;
            downFrame = upFrame = -1;
            keyFrames.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1280, 720);

        internal static void Set(int w, int h)
        {
            width = w;
            height = h;
            safeArea = new Rect(0, 0, w, h);
        }
    }
}
