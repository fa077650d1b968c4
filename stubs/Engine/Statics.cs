// Stand-in for UnityEngine's static services (Time, Input, Application, QualitySettings,
// ColorUtility, Resources, ImageConversion) and yield instructions (the real engine is not
// available here). Time and Input are driven by StandIn.Runtime, frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds of game time at the start of this frame (0 before the first frame).</summary>
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The keyboard as the Host drives it: the keys held this frame, compared with the previous frame.</summary>
    public static class Input
    {
        private static readonly object sync = new object();
        private static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
        private static float scroll, pendingScroll;

        internal static void SetPending(IEnumerable<KeyCode> keys) { lock (sync) pending = new HashSet<KeyCode>(keys ?? Enumerable.Empty<KeyCode>()); }
        internal static void SetPendingScroll(float value) { lock (sync) pendingScroll = value; }

        /// <summary>Makes the pending input this frame's; the pending set is then empty again.</summary>
        internal static void Latch()
        {
            lock (sync)
            {
                previous = held;
                held = pending;
                pending = new HashSet<KeyCode>();
                scroll = pendingScroll;
                pendingScroll = 0f;
            }
        }

        public static bool GetKey(KeyCode key) { lock (sync) return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { lock (sync) return held.Contains(key) && !previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (sync) return previous.Contains(key) && !held.Contains(key); }
        public static bool anyKey { get { lock (sync) return held.Count > 0; } }
        public static bool anyKeyDown { get { lock (sync) return held.Any(k => !previous.Contains(k)); } }

        /// <summary>The scroll wheel for any axis whose name mentions "scroll"; Unity's other default axes read 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName != null && axisName.IndexOf("scroll", StringComparison.OrdinalIgnoreCase) >= 0)
                lock (sync) return scroll;
            switch (axisName)
            {
                case "Horizontal": case "Vertical": case "Mouse X": case "Mouse Y": case "Fire1": case "Fire2": case "Fire3": case "Jump":
                    return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Stand-in only: set by Quit instead of ending the process.</summary>
        public static bool QuitRequested { get; internal set; }
        public static void Quit() => QuitRequested = true;

        /// <summary>Stand-in only: no browser is opened; the URL is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("[Browser] " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class ColorUtility
    {
        private static byte Channel(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);
        /// <summary>"RRGGBB", upper-case hex of the clamped channels.</summary>
        public static string ToHtmlStringRGB(Color color) => $"{Channel(color.r):X2}{Channel(color.g):X2}{Channel(color.b):X2}";
    }

    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> builtin = new Dictionary<(Type, string), Object>();

        /// <summary>The built-in asset of that type and path (one object per pair).</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            lock (builtin)
            {
                if (!builtin.TryGetValue((typeof(T), path), out var asset) || asset == null)
                {
                    asset = (T)Activator.CreateInstance(typeof(T), true);
                    asset.name = path != null && path.Contains('.') ? path.Substring(0, path.LastIndexOf('.')) : path;
                    builtin[(typeof(T), path)] = asset;
                }
                return (T)asset;
            }
        }

        /// <summary>Every live object of the type, inactive ones and assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.LiveObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfTypeAll(Il2CppSystem.Type type) => Object.LiveObjects(type.Managed).ToArray();
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Reads a PNG or JPEG's size into the texture. Other data fails: the texture becomes 8x8
        /// (Unity's placeholder) and false is returned.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (tex == null || data == null) return false;
            if (TryReadSize(data, out var w, out var h))
            {
                tex.width = w; tex.height = h;
                return true;
            }
            tex.width = 8; tex.height = 8;
            return false;
        }

        private static int Be16(byte[] d, int i) => d[i] << 8 | d[i + 1];

        private static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = Be16(d, 16) << 16 | Be16(d, 18);
                height = Be16(d, 20) << 16 | Be16(d, 22);
                return width > 0 && height > 0;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (var i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                int marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD9)) { i += 2; continue; }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = Be16(d, i + 5);
                    width = Be16(d, i + 7);
                    return width > 0 && height > 0;
                }
                i += 2 + Be16(d, i + 2);
            }
            return false;
        }
    }

    public class YieldInstruction { }

    /// <summary>Yielded from a coroutine: it resumes once Time.time has advanced by the given seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
