// Stand-in for the Unity engine: Input on a phone (a touch screen, no mouse: nothing is pressed or
// touched, save the finger that the player's stand-in for the touch screen lays down, frame by frame,
// through SetPointer, reported as touch 0 (began the frame it goes down, ended the frame it lifts) and,
// as the engine simulates the mouse with touches, as mouse button 0; and the device's keys that the
// player presses through PressKey: down for one frame, up the next).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    public sealed class Input
    {
        private static readonly Touch[] s_NoTouches = new Touch[0];
        private static Vector3 s_Pointer;
        private static Vector3 s_LastPointer;
        private static bool s_Pressed;
        private static bool s_WasPressed;
        private static bool s_PointerSet;
        private static readonly HashSet<KeyCode> s_Pressing = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        /// <summary>A device key (the back key is Escape) pressed: down in the coming frame, up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Pressing.Add(key);
        }

        // Called by Engine.Frame as a frame begins: last frame's keys come up, pressed keys go down.
        internal static void NextFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
            s_Down.UnionWith(s_Pressing);
            s_Pressing.Clear();
            // A finger not laid anew stays as it was: down, or gone once lifted.
            if (!s_PointerSet)
            {
                s_WasPressed = s_Pressed;
                s_LastPointer = s_Pointer;
            }
            s_PointerSet = false;
        }

        internal static void ResetKeys()
        {
            s_Pressing.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Pressed = false;
            s_WasPressed = false;
            s_PointerSet = false;
        }

        /// <summary>
        /// The pointer for the coming frame (the touch screen's finger, where the player has one):
        /// its screen position and whether it is down; pressed and lifted as against the call before.
        /// </summary>
        public static void SetPointer(Vector3 position, bool pressed)
        {
            s_WasPressed = s_Pressed;
            s_Pressed = pressed;
            s_LastPointer = s_Pointer;
            s_Pointer = position;
            s_PointerSet = true;
        }

        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return false; } }
        /// <summary>One while the finger is down, and in the frame it lifts.</summary>
        public static int touchCount { get { return s_Pressed || s_WasPressed ? 1 : 0; } }
        public static Vector3 mousePosition { get { return s_Pointer; } }
        public static bool anyKey { get { return s_Down.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            Vector2 delta = s_Pointer - s_LastPointer;
            TouchPhase phase = !s_WasPressed ? TouchPhase.Began : !s_Pressed ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = s_Pointer, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase, type = TouchType.Direct };
        }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Pressed && !s_WasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Pressed && s_WasPressed; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43,
        Comma = 44, Minus = 45, Period = 46, Slash = 47, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightCommand = 309, RightApple = 309, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }
}
