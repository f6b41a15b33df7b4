// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): keys and mouse set by the host, cleared each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51,
        Keypad1 = 257, Keypad2 = 258, Keypad3 = 259,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly bool[] buttonsHeld = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static readonly HashSet<KeyCode> pressedOnly = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        /// <summary>
        /// inputString and mouseScrollDelta are only ever reset here: inputString stays empty and
        /// the scroll delta stays zero. Unity reports the characters typed and the wheel movement
        /// of the frame.
        /// </summary>
        public static string inputString { get; private set; } = "";

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (IsMouse(key, out int b) && buttonsDown[b]); }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && buttonsDown[button]; }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && buttonsHeld[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && buttonsUp[button]; }

        private static bool IsMouse(KeyCode key, out int button)
        {
            button = key - KeyCode.Mouse0;
            return button >= 0 && button < 3;
        }

        // ---- host side ----

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>The key goes down this frame and up again after it.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            if (keysHeld.Add(key)) pressedOnly.Add(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (button < 0 || button >= 3) return;
            if (held && !buttonsHeld[button]) buttonsDown[button] = true;
            if (!held && buttonsHeld[button]) buttonsUp[button] = true;
            buttonsHeld[button] = held;
        }

        /// <summary>Called by the frame loop after each frame.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            foreach (KeyCode k in pressedOnly) keysHeld.Remove(k);
            pressedOnly.Clear();
            for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
            mouseScrollDelta = Vector2.zero;
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            keysHeld.Clear();
            for (int i = 0; i < 3; i++) buttonsHeld[i] = false;
            mousePosition = Vector3.zero;
        }
    }
}
