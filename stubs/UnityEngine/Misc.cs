// Stand-in for the Unity engine (UnityEngine): Input and Touch (values the host sets), SystemInfo, Handheld, Caching, Ping.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    // Holds what the host says the player is doing; the values stay until the host changes them.
    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> _mouseButtonsDown = new HashSet<int>();

        public static int touchCount { get { return _touches.Length; } }

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

        public static Touch GetTouch(int index) { return _touches[index]; }

        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }

        public static bool anyKey { get { return _keys.Count > 0 || _mouseButtonsDown.Count > 0; } }

        public static bool GetMouseButtonDown(int button) { return _mouseButtonsDown.Contains(button); }

        // For the host.
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        // True for the frame in which the button went down; the host clears it after that frame.
        public static void SetMouseButtonDown(int button, bool down)
        {
            if (down) _mouseButtonsDown.Add(button); else _mouseButtonsDown.Remove(button);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
    }

    public static class Handheld
    {
        // Nothing shakes.
        public static void Vibrate() { }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        // The engine stand-in keeps no download cache, so there is nothing to clean.
        public static bool CleanCache() { return true; }
    }

    // A ping that has already answered: no network is touched.
    public sealed class Ping
    {
        public Ping(string address) { }

        public bool isDone { get { return true; } }
        public int time { get { return 0; } }
    }
}
