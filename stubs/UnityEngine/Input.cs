// Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Touch — keys and axes that the host or a test sets (stand-in-only setters); no buttons or touches.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Moved = 1 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
        static readonly Touch[] touches = new Touch[0];

        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>A key pressed and released within the next frame.</summary>
        public static void PressKey(KeyCode key) => keyFrames[key] = Time.frameCount + 1;

        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => keyFrames.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool anyKey => keyFrames.Values.Contains(Time.frameCount);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Reset()
        {
            axes.Clear();
            keyFrames.Clear();
        }
    }
}
