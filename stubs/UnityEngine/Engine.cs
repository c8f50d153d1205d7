// A plain stand-in for the Unity engine: the frame loop, time, keyboard and mouse, cursor, logs,
// saved settings and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>One frame of the engine: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, due destroys.</summary>
    public static class PlayerLoop
    {
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            SceneManager.Advance();
            foreach (var b in Live().Where(b => !b.started))
            {
                if (!b.live)
                    continue;
                b.started = true;
                b.Call("Start");
            }
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var b in Live().Where(b => b.started && b.live))
                b.RunCoroutines();
            Each("LateUpdate");
            Object.DestroyDue();
            Input.down.Clear();
        }

        static List<Behaviour> Live() => Object.FindObjectsOfType<Behaviour>().Where(b => b.live).ToList();
        static void Each(string method)
        {
            foreach (var b in Live().Where(b => b.started))
                if (b.live)
                    b.Call(method);
        }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f, time;
    }

    public enum KeyCode { None, W, A, S, D, R, Space, LeftShift, Escape, Mouse0, Mouse1 }

    /// <summary>The host holds keys and moves the mouse; a press counts as down for its first frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new(), down = new();
        public static Vector2 mouse;
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axis) => axis == "Mouse X" ? mouse.x : axis == "Mouse Y" ? mouse.y : 0;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Writes to standard error, as Unity keeps its log apart from the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Kept in a file beside the program, so settings survive a restart.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, string> keys = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new();

        public static bool HasKey(string key) => keys.ContainsKey(key);
        public static void SetInt(string key, int value) => keys[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => keys[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => keys[key] = value;
        public static float GetFloat(string key) => keys.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void DeleteAll() => keys.Clear();
        public static void Save() => File.WriteAllLines(file, keys.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>Reads Resources/ beside the program: .wav a clip, .png a sprite, .mat a material.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var ext = typeof(T) == typeof(AudioClip) ? ".wav" : typeof(T) == typeof(Sprite) ? ".png" : ".mat";
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
            if (!File.Exists(file))
                return null;
            Object loaded = ext switch
            {
                ".wav" => new AudioClip { length = AudioClip.Length(File.ReadAllBytes(file)) },
                ".png" => new Sprite(),
                _ => new Material()
            };
            loaded.name = Path.GetFileName(path);
            return loaded as T;
        }
    }
}
