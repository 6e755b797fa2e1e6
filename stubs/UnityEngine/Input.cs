// Stand-in for Unity's Input and KeyCode (UnityEngine); set by the host, not by a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void SetMouse(Vector3 screenPos) { mousePosition = screenPos; }
        public static void SetButton(int button, bool isDown)
        {
            held[button] = isDown;
            if (isDown) down[button] = true; else up[button] = true;
        }
        /// <summary>
        /// A key shows only in GetKeyDown, for the frame it was pressed. Unlike Unity's Input,
        /// there is no GetKey or GetKeyUp.
        /// </summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            System.Array.Clear(down, 0, 3);
            System.Array.Clear(up, 0, 3);
            keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            System.Array.Clear(held, 0, 3);
            mousePosition = Vector3.zero;
        }
    }
}
