// Stand-in for the game engine (UnityEngine): Time (simulated clock), Debug, Random, Input and KeyCode,
// the value types Vector2, Vector3, Color, Rect, and the Inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance() { now += deltaTime; frameCount++; }
        internal static void Reset() { now = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        /// <summary>
        /// NextDouble stays below 1, so the result never reaches max, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
    }

    /// <summary>
    /// Only three keys exist here; Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode { Home, Menu, L }

    public static class Input
    {
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static HashSet<int> pendingMouse = new HashSet<int>(), mouse = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouse.Contains(button);

        internal static void Press(KeyCode key) => pendingKeys.Add(key);
        internal static void PressMouse(int button) => pendingMouse.Add(button);
        internal static void BeginFrame()
        {
            (keys, pendingKeys) = (pendingKeys, keys);
            (mouse, pendingMouse) = (pendingMouse, mouse);
        }
        internal static void EndFrame() { keys.Clear(); mouse.Clear(); }
        internal static void Clear() { EndFrame(); pendingKeys.Clear(); pendingMouse.Clear(); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Rect
    {
        public float width, height;
        /// <summary>
        /// Only the size is kept and x and y are dropped, unlike Unity's Rect, which stores its
        /// position too.
        /// </summary>
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity's HeaderAttribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
