// Stand-in for UnityEngine.Resources, TextAsset and PlayerPrefs (Unity engine). Resources serves the assets the
// host registered (prefabs) and the text files under EngineLoop.ResourcesFolder; PlayerPrefs keeps its values in a
// JSON file (PlayerPrefs.FilePath). Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            var asset = EngineLoop.LoadResource(path);
            if (asset != null)
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            if (!type.IsAssignableFrom(typeof(TextAsset)) || EngineLoop.ResourcesFolder == null) return null;
            foreach (var ext in extensions)
            {
                var file = Path.Combine(EngineLoop.ResourcesFolder, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/') + "/";
            var result = EngineLoop.ResourcePaths.Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || string.Equals(p, path, StringComparison.OrdinalIgnoreCase))
                .ToList().Select(p => Load(p, type)).Where(o => o != null).ToList();
            if (EngineLoop.ResourcesFolder != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                var dir = Path.Combine(EngineLoop.ResourcesFolder, path);
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Where(f => extensions.Contains(Path.GetExtension(f))))
                        result.Add(new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void UnloadAsset(Object asset) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string filePath;

        /// <summary>Not a Unity API: the file the values are kept in (default ~/.config/zaltanix/playerprefs.json, or $ZALTANIX_PLAYERPREFS).</summary>
        public static string FilePath
        {
            get
            {
                return filePath ?? (filePath = Environment.GetEnvironmentVariable("ZALTANIX_PLAYERPREFS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "zaltanix", "playerprefs.json"));
            }
            set { filePath = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                    values = values ?? new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && (v is long || v is double) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && (v is long || v is double) ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
