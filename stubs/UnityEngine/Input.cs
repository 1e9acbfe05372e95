// Stand-in for the Unity engine: the keyboard that the host presses, read through Unity's default
// input settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        Escape,
        LeftControl,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        A,
        D,
        S,
        W,
        Z,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            // Returns only -1, 0 or 1 straight from the held keys, with no smoothing across
            // frames, unlike Unity's GetAxis, which ramps towards those values under its default
            // axis settings.
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                default:
                    throw new ArgumentException($"Input axis {axisName} is not set up");
            }
        }

        public static bool GetButton(string buttonName)
        {
            switch (buttonName)
            {
                case "Jump":
                    return _held.Contains(KeyCode.Space);
                case "Fire1":
                    return _held.Contains(KeyCode.LeftControl);
                default:
                    throw new ArgumentException($"Input button {buttonName} is not set up");
            }
        }

        /// <summary>
        /// True only in the frame in which the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        /// <summary>
        /// The host's keyboard.
        /// </summary>
        public static void Press(KeyCode key)
        {
            _held.Add(key);
            _pressed.Add(key);
        }

        public static void Release(KeyCode key)
        {
            _held.Remove(key);
        }

        private static float Axis(KeyCode key, KeyCode alternative) => _held.Contains(key) || _held.Contains(alternative) ? 1 : 0;

        internal static void NextFrame()
        {
            _down.Clear();
            _down.UnionWith(_pressed);
            _pressed.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            _pressed.Clear();
            _down.Clear();
        }
    }
}
