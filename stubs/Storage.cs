// Stand-in for Unity's PlayerPrefs, JsonUtility and Resources.
// PlayerPrefs live in memory, and in a file when the host names one; Resources are read from the Resources folder beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private static string filePath;

        /// <summary>The file the saves are kept in, or null to keep them in memory only.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = filePath != null && File.Exists(filePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(filePath))
                    : new Dictionary<string, JsonElement>();
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
        public static string GetString(string key) { return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Write();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Write();
        }

        private static void Set(object key, object value)
        {
            values[(string)key] = JsonSerializer.SerializeToElement(value);
            Write();
        }

        private static void Write()
        {
            if (filePath != null) File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>Public fields only, as Unity serializes them; handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        internal static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, options); }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder that src/Assets/Resources is copied to beside the build.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A TextAsset from a .txt file, a ScriptableObject from its .json data file, a Sprite where any file of that name exists; else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var key = typeof(T).Name + ":" + path;
            if (loaded.TryGetValue(key, out var asset)) return (T)asset;

            var file = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(file);
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
                asset = new TextAsset(File.ReadAllText(file + ".txt"));
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
                asset = (Object)JsonUtility.FromJson(File.ReadAllText(file + ".json"), typeof(T));
            else if (typeof(T) == typeof(Sprite) && Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Length > 0)
                asset = new Sprite();
            if (asset == null) return null;

            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return (T)asset;
        }
    }
}
