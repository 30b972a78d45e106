// Engine stand-in: Input (state set by the host through Engine) and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Held/down/up states with edges lasting one frame; changes apply at the start of the next frame.
        internal sealed class ButtonStates
        {
            readonly HashSet<string> m_Held = new HashSet<string>();
            readonly HashSet<string> m_Down = new HashSet<string>();
            readonly HashSet<string> m_Up = new HashSet<string>();
            readonly List<(string, bool)> m_Pending = new List<(string, bool)>();
            readonly List<string> m_Presses = new List<string>();
            readonly List<string> m_ReleaseNext = new List<string>();

            public void Set(string id, bool down) => m_Pending.Add((id, down));
            public void Press(string id) => m_Presses.Add(id);

            public void BeginFrame()
            {
                m_Down.Clear();
                m_Up.Clear();
                foreach (string id in m_ReleaseNext) Apply(id, false);
                m_ReleaseNext.Clear();
                foreach (var (id, down) in m_Pending) Apply(id, down);
                m_Pending.Clear();
                foreach (string id in m_Presses)
                {
                    Apply(id, true);
                    m_ReleaseNext.Add(id);
                }
                m_Presses.Clear();
            }

            void Apply(string id, bool down)
            {
                if (down && m_Held.Add(id)) m_Down.Add(id);
                else if (!down && m_Held.Remove(id)) m_Up.Add(id);
            }

            public bool Held(string id) => m_Held.Contains(id);
            public bool Down(string id) => m_Down.Contains(id);
            public bool Up(string id) => m_Up.Contains(id);
            public bool AnyHeld => m_Held.Count > 0;
            public bool AnyDown => m_Down.Count > 0;

            public void Clear()
            {
                m_Held.Clear(); m_Down.Clear(); m_Up.Clear(); m_Pending.Clear(); m_Presses.Clear(); m_ReleaseNext.Clear();
            }
        }

        internal static readonly ButtonStates s_Keys = new ButtonStates();
        internal static readonly ButtonStates s_Mouse = new ButtonStates();
        internal static readonly ButtonStates s_Buttons = new ButtonStates();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static int s_TouchCount;

        internal static void BeginFrame()
        {
            s_Keys.BeginFrame();
            s_Mouse.BeginFrame();
            s_Buttons.BeginFrame();
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_Mouse.Clear();
            s_Buttons.Clear();
            s_Axes.Clear();
            s_TouchCount = 0;
            mousePosition = Vector3.zero;
        }

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta => new Vector2(0f, GetAxis("Mouse ScrollWheel"));
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent => true;
        public static bool touchSupported => Application.isMobilePlatform;
        public static int touchCount => s_TouchCount;
        public static Touch[] touches => new Touch[s_TouchCount];
        public static Touch GetTouch(int index) => new Touch { fingerId = index, position = mousePosition };

        public static bool anyKey => s_Keys.AnyHeld || s_Mouse.AnyHeld;
        public static bool anyKeyDown => s_Keys.AnyDown || s_Mouse.AnyDown;

        public static bool GetKey(KeyCode key) => IsMouseKey(key) ? s_Mouse.Held(MouseId(key)) : s_Keys.Held(key.ToString());
        public static bool GetKeyDown(KeyCode key) => IsMouseKey(key) ? s_Mouse.Down(MouseId(key)) : s_Keys.Down(key.ToString());
        public static bool GetKeyUp(KeyCode key) => IsMouseKey(key) ? s_Mouse.Up(MouseId(key)) : s_Keys.Up(key.ToString());
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

        static bool IsMouseKey(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
        static string MouseId(KeyCode key) => ((int)key - (int)KeyCode.Mouse0).ToString();

        static KeyCode KeyFromName(string name)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name.ToLowerInvariant())
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
            }
            if (Enum.TryParse(name, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetMouseButton(int button) => s_Mouse.Held(button.ToString());
        public static bool GetMouseButtonDown(int button) => s_Mouse.Down(button.ToString());
        public static bool GetMouseButtonUp(int button) => s_Mouse.Up(button.ToString());

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }

        public static bool GetButton(string buttonName) => s_Buttons.Held(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Buttons.Down(buttonName);
        public static bool GetButtonUp(string buttonName) => s_Buttons.Up(buttonName);

        public static void ResetInputAxes() => s_Axes.Clear();
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightApple = 309, RightCommand = 309, LeftApple = 310, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }
}
