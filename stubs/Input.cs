// Stand-in for Unity's input, time, screen, cursor, application and debug log, with the host calls that
// set axes, buttons, keys, touches and the mouse. Written from src/'s calls and shared/ENGINE.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum CursorLockMode { None, Locked, Confined }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_held = new HashSet<string>(), s_up = new HashSet<string>(), s_keysDown = new HashSet<string>();
        static List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// An unset axis reads 0 here, and an unset button false; Unity throws ArgumentException
        /// for names not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name) { return s_axes.TryGetValue(name, out float v) ? v : 0; }
        public static bool GetButton(string name) { return s_held.Contains(name); }
        public static bool GetButtonUp(string name) { return s_up.Contains(name); }
        public static bool GetKeyDown(string name) { return s_keysDown.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        // host calls
        public static void SetAxis(string name, float value) { s_axes[name] = value; }
        public static void SetButton(string name, bool down)
        {
            if (!down && s_held.Remove(name))
                s_up.Add(name);
            else if (down)
                s_held.Add(name);
        }
        public static void PressKey(string name) { s_keysDown.Add(name.ToLowerInvariant()); }
        public static void SetTouches(params Touch[] touches) { s_touches = touches.ToList(); }

        // End of frame: keys down, buttons up and touches begun or ended are cleared.
        internal static void EndFrame()
        {
            s_up.Clear();
            s_keysDown.Clear();
            s_touches = s_touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => t.phase == TouchPhase.Began ? new Touch { phase = TouchPhase.Stationary, position = t.position } : t).ToList();
        }

        internal static void Reset()
        {
            s_axes.Clear();
            s_held.Clear();
            EndFrame();
            s_touches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and report the real display; here they
        /// start at 1920 by 1080 and the host can set them.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static bool QuitRequested; // host: read whether src/ asked to quit
        public static void Quit() { QuitRequested = true; }
        /// <summary>
        /// Only prints the link; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Console.WriteLine(message); }
        public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Console.WriteLine("Error: " + message); }
    }
}
