// Stand-in for the game engine: the console log, application facts and paths, PlayerPrefs (in
// memory, kept in the file CLIENT_PREFS_FILE names), Resources (nothing to load), JsonUtility
// over System.Text.Json, and the Android bridge, which fails as it does off Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            if (!EngineHost.Quiet)
            {
                Console.WriteLine(message);
            }
        }

        public static void LogError(object message)
        {
            if (!EngineHost.Quiet)
            {
                Console.Error.WriteLine(message);
            }
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// Fixed here, while Unity returns the identifier and version set in the project's player
        /// settings.
        /// </summary>
        public static string identifier => "com.example.cardgame";

        public static string version => "1.0";

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static bool runInBackground { get; set; }

        /// <summary>
        /// These are folders under the system temp directory, created if missing on each read;
        /// Unity gives per-application locations that depend on the platform.
        /// </summary>
        public static string persistentDataPath => Folder("persistent");

        public static string streamingAssetsPath => Folder("streaming");

        static string Folder(string name) => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cardgame-client", name)).FullName;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string PrefsFile => Environment.GetEnvironmentVariable("CLIENT_PREFS_FILE");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (!string.IsNullOrEmpty(PrefsFile) && File.Exists(PrefsFile))
                    {
                        foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(PrefsFile)))
                        {
                            values[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Each change is written to the file at once here, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            if (key != null)
            {
                Values[key] = value;
            }
            else
            {
                Values.Clear();
            }
            if (!string.IsNullOrEmpty(PrefsFile))
            {
                File.WriteAllText(PrefsFile, JsonSerializer.Serialize(values));
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll() => Set(null, null);
    }

    // No assets are bundled: every load finds nothing.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => null;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions Pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// Public properties are serialized too in this stub; Unity's JsonUtility writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className)
        {
            throw new Exception("AndroidJavaObject " + className + ": the Java bridge exists only on Android");
        }

        public T Call<T>(string methodName, params object[] args) => throw new Exception("no Java bridge");

        public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("no Java bridge");

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
