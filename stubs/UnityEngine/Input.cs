// Stand-in for the game engine's Input (the engine is not on this machine). Nothing is read from
// a device: the members marked "host" set what the next frames see.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        LeftShift,
        RightShift,
    }

    public static class Input
    {
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<string> s_buttonsDown = new HashSet<string>();
        static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        static Vector3 s_mousePosition;

        public static float GetAxisRaw(string axisName)
        {
            float v;
            return s_axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_buttonsDown.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_mouseDown.Contains(button);
        }

        /// <summary>
        /// host: settable, in pixels of the fixed screen (Camera.ScreenPointToRay).
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
            set { s_mousePosition = value; }
        }

        public static void ResetInputAxes()
        {
            s_axes.Clear();
        }

        /// <summary>
        /// host: holds an axis at a value until set again.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        /// <summary>
        /// host: holds a key down or lets it go.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_keys.Add(key);
            else
                s_keys.Remove(key);
        }

        /// <summary>
        /// host: the button reads as pressed during the next frame.
        /// </summary>
        public static void PressButton(string buttonName)
        {
            s_buttonsDown.Add(buttonName);
        }

        /// <summary>
        /// host: the mouse button reads as pressed during the next frame.
        /// </summary>
        public static void PressMouseButton(int button)
        {
            s_mouseDown.Add(button);
        }

        internal static void EndFrame()
        {
            s_buttonsDown.Clear();
            s_mouseDown.Clear();
        }

        internal static void Reset()
        {
            s_axes.Clear();
            s_keys.Clear();
            EndFrame();
            s_mousePosition = Vector3.zero;
        }
    }
}
