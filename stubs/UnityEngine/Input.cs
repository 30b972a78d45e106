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

        /// <summary>
        /// This is settable here so the host can move the pointer, whereas Unity's mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Setting this changes nothing in this stub, whereas in Unity it decides whether touches
        /// also raise mouse events.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount => s_TouchCount;

        public static bool anyKey => s_Keys.AnyHeld || s_Mouse.AnyHeld;

        public static bool GetKeyDown(KeyCode key) => States(key).Down(Id(key));
        public static bool GetKeyUp(KeyCode key) => States(key).Up(Id(key));

        // Mouse0..Mouse6 are the mouse buttons 0..6.
        internal static ButtonStates States(KeyCode key) => key >= KeyCode.Mouse0 ? s_Mouse : s_Keys;
        internal static string Id(KeyCode key) => key >= KeyCode.Mouse0 ? ((int)key - (int)KeyCode.Mouse0).ToString() : ((int)key).ToString();

        public static bool GetMouseButtonDown(int button) => s_Mouse.Down(button.ToString());

        /// <summary>
        /// An axis name that was never set gives 0 here, whereas Unity throws an ArgumentException
        /// for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>
        /// An unknown button name gives false here instead of Unity's error.
        /// </summary>
        public static bool GetButton(string buttonName) => s_Buttons.Held(buttonName);

    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
