// Stand-in for Unity: time, log, saved preferences, resources, the application and plain assets and audio.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Writable fields here; in Unity deltaTime and time are read-only properties.
        /// </summary>
        public static float deltaTime;
        public static float time;
    }

    /// <summary>Prints to standard output; safe from any thread.</summary>
    public static class Debug
    {
        static readonly object sync = new object();

        public static void Log(object message)
        {
            lock (sync) Console.WriteLine(message);
        }

        public static void LogError(object message) { Log("Error: " + message); }

        /// <summary>A script's exception is printed and the game goes on, as in Unity.</summary>
        public static void LogException(Exception e)
        {
            Engine.exceptions.Add(e);
            Log("Exception: " + e);
        }
    }

    /// <summary>Saved key/value pairs, kept in a file (PLAYERPREFS_FILE, or PlayerPrefs.txt beside the program).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or a normal quit.
        /// </summary>
        static void Set(string key, string value)
        {
            lock (Values)
            {
                Values[key] = value;
                var lines = new List<string>();
                foreach (var pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
                File.WriteAllLines(FilePath, lines);
            }
        }

        static string Get(string key)
        {
            string value;
            lock (Values) return Values.TryGetValue(key, out value) ? value : null;
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(Get(key), out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static float GetFloat(string key, float defaultValue = 0) { float v; return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>What the host registered under the path, else a .json or .txt file under the Resources folder as a TextAsset.</summary>
        public static Object Load(string path, Type type)
        {
            Object found;
            if (Engine.resources.TryGetValue(path, out found)) return type.IsInstanceOfType(found) ? found : null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"), path + ext);
                if (File.Exists(file) && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always false here, whereas Unity reports true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Stored but never read here; Unity uses it to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static void Quit() { Engine.Quit(); }

        /// <summary>At the end of the frame every object not kept is destroyed and the named scene is built.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.LoadLevel(name, op);
            return op;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        internal TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    /// <summary>A blank placeholder: there is no art.</summary>
    public class Texture : Object { }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// A writable field here; in Unity isPlaying is read-only and reflects actual playback.
        /// </summary>
        public bool isPlaying;
        public AudioClip lastPlayed;

        public void Play()
        {
            isPlaying = true;
            lastPlayed = clip;
        }

        public void Pause() { isPlaying = false; }

        /// <summary>
        /// The volumeScale argument is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastPlayed = clip;
            Debug.Log("sound: " + (clip == null ? "none" : clip.name));
        }
    }
}
