// Stand-in for the Unity engine: Input (keys, mouse buttons, mouse position, named buttons and axes) and KeyCode.
// The player sets the state between frames through the stand-in's setters.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds held keys, mouse buttons (mapped onto KeyCode.Mouse0 onward), named buttons and axis
    /// values set from outside; endFrame copies the held sets so that the down and up queries
    /// compare against the previous frame.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    /// <summary>
    /// What the player holds this frame; "down" and "up" compare with the previous frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<string> lastButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        #region Stand-in setters

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            SetKey(KeyCode.Mouse0 + button, held);
        }

        public static void SetButton(string name, bool held)
        {
            if (held) buttons.Add(name);
            else buttons.Remove(name);
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        internal static void endFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            lastButtons.Clear();
            lastButtons.UnionWith(buttons);
        }

        internal static void reset()
        {
            keys.Clear();
            lastKeys.Clear();
            buttons.Clear();
            lastButtons.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }

        #endregion

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !lastKeys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !keys.Contains(key) && lastKeys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// A button name never set gives false here, unlike Unity, which throws for a button not
        /// set up in its input manager.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return buttons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !buttons.Contains(buttonName) && lastButtons.Contains(buttonName);
        }

        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws for an axis not set up; a set
        /// value also comes back as is, with none of Unity's smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }
}
