// Engine stand-in: Resources.Load from Engine.ResourcesFolder / Engine.PrefabProvider, TextAsset and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".xml", ".bytes" };

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_Prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance;

            if (type == typeof(Object))
            {
                Object found = LoadPrefab(path);
                if (found != null) return found;
                return Load(path, typeof(TextAsset));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab == null) return null;
                if (type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }

            if (s_Cache.TryGetValue((path, type), out Object cached) && cached != null) return cached;
            Object result = null;
            if (type == typeof(TextAsset))
            {
                string file = FindFile(path, s_TextExtensions);
                if (file != null) result = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // ScriptableObjects are read from a .json file under Engine.ResourcesFolder and
                // filled by JsonUtility. Unity loads them from the project's asset files.
                string file = FindFile(path, new[] { ".json" });
                if (file != null && !type.IsAbstract)
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(type, false);
                    so.name = Path.GetFileName(path);
                    s_Cache[(path, type)] = so;
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                    so.SendCreationMessages();
                    result = so;
                }
            }
            else if (!type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                // Art and sound: a blank placeholder named by its path.
                result = (Object)Activator.CreateInstance(type, true);
                // Any other type with a parameterless constructor gets a blank object even when no
                // file exists, so Load never returns null for it. Unity returns null for a missing
                // asset.
                result.name = path;
            }
            if (result != null) s_Cache[(path, type)] = result;
            return result;
        }

        static GameObject LoadPrefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject go) && go != null) return go;
            go = Engine.PrefabProvider?.Invoke(path);
            if (go != null) s_Prefabs[path] = go;
            return go;
        }

        static string FindFile(string path, string[] extensions)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(Engine.ResourcesFolder, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, object> s_Values;

        internal static void DropCache() => s_Values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                string file = Path.Combine(Engine.DataFolder, FileName);
                if (!File.Exists(file)) return s_Values;
                try
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        string kind = p.Value.GetProperty("type").GetString();
                        JsonElement v = p.Value.GetProperty("value");
                        s_Values[p.Name] = kind == "int" ? v.GetInt32() : kind == "float" ? v.GetSingle() : (object)v.GetString();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message);
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// Values stay in memory until this call writes them as a JSON file under
        /// Engine.DataFolder. Unity writes them to the platform's own preference store.
        /// </summary>
        public static void Save()
        {
            if (s_Values == null) return;
            Directory.CreateDirectory(Engine.DataFolder);
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var pair in s_Values)
                {
                    w.WriteStartObject(pair.Key);
                    switch (pair.Value)
                    {
                        case int i: w.WriteString("type", "int"); w.WriteNumber("value", i); break;
                        case float f: w.WriteString("type", "float"); w.WriteNumber("value", f); break;
                        default: w.WriteString("type", "string"); w.WriteString("value", (string)pair.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(Path.Combine(Engine.DataFolder, FileName), stream.ToArray());
        }
    }
}
