// A stand-in for the Unity engine: the pointer, keys and screen, all set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public static class Input
    {
        private static bool _held, _up;
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        /// <summary>The pointer in pixels from the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: the pointer button goes down or up; a release lasts one frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            _up |= !pressed && _held;
            _held = pressed;
        }

        /// <summary>Host: a key goes down for one frame.</summary>
        public static void PressKey(KeyCode key)
        {
            KeysDown.Add(key);
        }

        internal static void Release()
        {
            _held = _up = false;
            KeysDown.Clear();
        }

        internal static void EndFrame()
        {
            _up = false;
            KeysDown.Clear();
        }

        public static bool GetMouseButton(int button)
        {
            return _held;
        }

        internal static bool GetMouseButtonUp(int button)
        {
            return _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }
    }
}
