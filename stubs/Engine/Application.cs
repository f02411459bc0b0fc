// Stand-in for the game engine (UnityEngine): Application, RuntimePlatform, PlayerPrefs (in memory) and
// the namespace UnityEngine.SceneManagement, which the game imports without using its types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        /// <summary>
        /// Always Android here, whereas Unity reports the platform it actually runs on.
        /// </summary>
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
        /// <summary>
        /// Values live in memory only, while Unity's PlayerPrefs are kept on disk.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementNamespace { }
}
