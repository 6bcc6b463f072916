// Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Touch — state that the host or a test sets (stand-in-only setters).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        sealed class Button { public bool held; public int down = -1, up = -1; }
        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
        static Touch[] touches = new Touch[0];

        /// <summary>Presses (true) or releases a virtual button; Down/Up show during the next frame.</summary>
        public static void SetButton(string name, bool held)
        {
            if (!buttons.TryGetValue(name, out var b)) buttons[name] = b = new Button();
            if (b.held == held) return;
            b.held = held;
            if (held) b.down = Time.frameCount + 1; else b.up = Time.frameCount + 1;
        }
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>A key pressed and released within the next frame.</summary>
        public static void PressKey(KeyCode key) => keyFrames[key] = Time.frameCount + 1;
        public static void SetTouches(params Touch[] current) => touches = current ?? new Touch[0];

        public static bool GetButton(string name) => buttons.TryGetValue(name, out var b) && b.held;
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var b) && b.down == Time.frameCount;
        public static bool GetButtonUp(string name) => buttons.TryGetValue(name, out var b) && b.up == Time.frameCount;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => keyFrames.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool anyKey => keyFrames.Values.Contains(Time.frameCount) || buttons.Values.Any(b => b.held) || touches.Length > 0;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Reset()
        {
            buttons.Clear();
            axes.Clear();
            keyFrames.Clear();
            touches = new Touch[0];
        }
    }
}
