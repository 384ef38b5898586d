// Stand-in for UnityEngine.Input (Unity engine): keys, buttons, mouse and touches fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only the phase is kept; Unity's Touch also carries position, fingerId, deltaPosition and
    /// more.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    // Host side: a key or button pressed is "down" until the end of the next frame and held until
    // released; touches given by SetTouches last one frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static readonly Touch[] s_None = new Touch[0];
        static Touch[] s_Touches = s_None;

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        /// <summary>
        /// Any name is accepted, and an unknown one reads false; Unity throws an ArgumentException
        /// for a button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return s_Buttons.Contains(buttonName); }
        public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static void Press(KeyCode key) { if (s_Held.Add(key)) s_Down.Add(key); }
        public static void Release(KeyCode key) { s_Held.Remove(key); }
        public static void PressButton(string buttonName) { s_Buttons.Add(buttonName); }
        public static void SetMouseButton(int button, bool down) { if (down) Press(KeyCode.Mouse0 + button); else Release(KeyCode.Mouse0 + button); }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? s_None; }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Buttons.Clear();
            s_Touches = s_None;
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
