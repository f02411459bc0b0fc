// Stand-in for the game engine (UnityEngine): Application, RuntimePlatform, PlayerPrefs (in memory) and
// SceneManager (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXEditor, OSXPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void LoadLevel(int index) => EngineHost.LoadScene(index);
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            EngineHost.OpenedUrls.Add(url);
        }
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Console.Out.WriteLine("Quit");
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);
    }
}
