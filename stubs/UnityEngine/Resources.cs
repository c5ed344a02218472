// Stand-in for the Unity engine (UnityEngine): Resources (JSON data assets, registered prefabs, named placeholders), ScriptableObject, JsonUtility, PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.NewInstance(type);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            foreach (var msg in new[] { "Awake", "OnEnable" })
                for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(msg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null) { EngineHost.Invoke(m, this, null); break; }
                }
        }
    }

    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // Host API: Load<GameObject>(path) builds the prefab once and keeps it as an asset.
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = build;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out var build))
            {
                if (!cache.TryGetValue("prefab:" + path, out var p)) cache["prefab:" + path] = p = EngineHost.BuildAsset(build);
                var go = (GameObject)p;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return type.IsInstanceOfType(go) ? go : null;
            }
            string file = Path.Combine(root, path + ".json");
            if (File.Exists(file))
            {
                if (cache.TryGetValue("data:" + path, out var a) && type.IsInstanceOfType(a)) return a;
                var assetType = typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? type : FindDataType(Path.GetFileName(path));
                if (assetType == null || !type.IsAssignableFrom(assetType)) return null;
                var so = (ScriptableObject)Cloner.NewInstance(assetType);
                so.name = Path.GetFileName(path);
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    Json.Fill(so, doc.RootElement);
                cache["data:" + path] = so;
                so.Wake();
                return so;
            }
            // In this stub a sprite, texture, audio clip or other placeholder type always loads as
            // a blank named object, even when no asset exists at the path, unlike Unity, which
            // returns null for a missing resource.
            if (IsPlaceholderType(type))
            {
                string key = type.FullName + ":" + path;
                if (!cache.TryGetValue(key, out var ph))
                {
                    cache[key] = ph = (Object)Cloner.NewInstance(type);
                    ph.name = Path.GetFileName(path);
                }
                return ph;
            }
            return null;
        }

        // Sprites, textures, audio clips, materials, atlases...: blank objects that carry their name.
        static bool IsPlaceholderType(Type t) =>
            typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract && t != typeof(GameObject)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);

        static Type FindDataType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(asm))
                    if (t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) return t;
            return null;
        }

        static Type[] SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }

        internal static void ClearCache()
        {
            foreach (var o in cache.Values)
            {
                if (o is GameObject go) EngineHost.MarkDestroyed(go);
                else o.destroyed = true;
            }
            cache.Clear();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            using var doc = JsonDocument.Parse(json);
            return Json.Convert(doc.RootElement, type);
        }
    }

    // Fills serialized fields (public or [SerializeField], not [NonSerialized]) from a JSON object, as Unity's serializer would.
    static class Json
    {
        internal static void Fill(object target, JsonElement obj)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Cloner.Fields(target.GetType()))
            {
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (obj.TryGetProperty(f.Name, out var v)) f.SetValue(target, Convert(v, f.FieldType));
            }
        }

        internal static object Convert(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.String && bool.Parse(e.GetString()))
                    || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                if (e.TryGetInt64(out var l)) return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
                return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : null;
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var a = Array.CreateInstance(et, e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0);
                int i = 0;
                if (e.ValueKind == JsonValueKind.Array) foreach (var item in e.EnumerateArray()) a.SetValue(Convert(item, et), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0]));
                return list;
            }
            var target = t.IsValueType ? Activator.CreateInstance(t) : Cloner.NewInstance(t);
            Fill(target, e);
            return target;
        }
    }

    // Stored in a JSON file ({"floats":{..},"strings":{..}}), written on every change.
    public static class PlayerPrefs
    {
        static string filePath;
        static Dictionary<string, object> data;

        public static string FilePath
        {
            get => filePath ??= Environment.GetEnvironmentVariable("TOYBOX_PREFS") is { Length: > 0 } env ? env : "playerprefs.json";
            set { filePath = value; data = null; }
        }

        internal static void ClearCache() => data = null;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return data;
                using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var section in doc.RootElement.EnumerateObject())
                    foreach (var p in section.Value.EnumerateObject())
                        data[p.Name] = section.Name == "floats" ? p.Value.GetSingle() : (object)p.Value.GetString();
                return data;
            }
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetFloat(string key, float value) { Data[key] = value; Save(); }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; Save(); }
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }

        public static void Save()
        {
            var d = Data;
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using var stream = File.Create(FilePath);
            using var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
            w.WriteStartObject();
            w.WriteStartObject("floats");
            foreach (var kv in d) if (kv.Value is float f) w.WriteNumber(kv.Key, f);
            w.WriteEndObject();
            w.WriteStartObject("strings");
            foreach (var kv in d) if (kv.Value is string s) w.WriteString(kv.Key, s);
            w.WriteEndObject();
            w.WriteEndObject();
        }
    }
}
