// Stand-in for Unity's UnityEngine.Input (fed by the host or a test through the stand-in-only Set* methods;
// Down edges are computed per frame by EngineLoop), Touch, TouchPhase, KeyCode, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        E = 101, Q = 113, W = 119
    }

    public static class Input
    {
        static Vector3 s_Mouse;
        static readonly bool[] s_Held = new bool[3], s_Pressed = new bool[3], s_Down = new bool[3];
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeyPressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeyDown = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition => s_Mouse;
        public static bool GetMouseButton(int button) => s_Held[button];
        public static bool GetMouseButtonDown(int button) => s_Down[button];
        public static bool GetKeyDown(KeyCode key) => s_KeyDown.Contains(key);
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>Stand-in only: the pointer position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position) { s_Mouse = position; }
        /// <summary>Stand-in only: press/release; a press released before the next frame still shows in it.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !s_Held[button]) s_Pressed[button] = true;
            s_Held[button] = down;
        }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Keys.Add(key)) s_KeyPressed.Add(key);
            if (!down) s_Keys.Remove(key);
        }
        /// <summary>
        /// Stand-in only: the touches seen from the next frame on (phases as given). As Unity's
        /// simulateMouseWithTouches (on by default), the first touch is also mouse button 0 at its position.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            bool touched = s_Touches.Length > 0;
            s_Touches = touches ?? new Touch[0];
            if (s_Touches.Length > 0) s_Mouse = s_Touches[0].position;
            if (s_Touches.Length > 0 || touched)
                SetMouseButton(0, s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { s_Down[i] = s_Pressed[i]; s_Pressed[i] = false; }
            s_KeyDown = new HashSet<KeyCode>(s_KeyPressed);
            s_KeyPressed.Clear();
        }

        internal static void Reset()
        {
            s_Mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) s_Held[i] = s_Pressed[i] = s_Down[i] = false;
            s_Keys.Clear(); s_KeyPressed.Clear(); s_KeyDown.Clear();
            s_Touches = new Touch[0];
        }
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    /// <summary>The on-screen keyboard: Open returns an object whose text/active/status a test sets.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1 }
        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; set; }
        /// <summary>Stand-in only: the keyboard opened last.</summary>
        public static TouchScreenKeyboard Last { get; private set; }
        internal static void Reset() => Last = null;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
            bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0) =>
            Last = new TouchScreenKeyboard { text = text, active = true, status = Status.Visible };
    }
}
