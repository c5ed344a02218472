// Stand-in for the Unity engine (UnityEngine): AssetBundle, AssetBundleRequest, AssetBundleManifest, Hash128, Caching — bundles in a plain JSON format.
//
// Bundle file format (what a UnityWebRequest.GetAssetBundle download must return; UTF-8 JSON):
//   {
//     "name":   "<bundle name>",                                  (optional; default: the last segment of the URL)
//     "assets": { "<asset name>": { "type": "<type>", "path": "<Resources path>" }, ... },   (optional)
//     "scenes": [ "<scene name>", ... ]                            (optional)
//   }
// An asset is found by its name as written (the name AssetBundleMap.json gives, extension included),
// ignoring case; also by that name without extension or folder. "type" is a UnityEngine type name:
//   "GameObject"  "path" set: the prefab registered for that path (Resources.Load<GameObject>(path));
//                 no "path": an empty prefab asset named after the asset name without extension.
//   "Sprite", "Texture", "Texture2D", "Material", "AudioClip", "SpriteAtlas" (any engine type that Resources.Load
//                 makes placeholders for): Resources.Load(path or name without extension, type), i.e. a blank object
//                 with that name. Any other type name: Resources.Load(path or name without extension), e.g. a data asset.
//   "AssetBundleManifest"  the manifest; the entry also holds
//                 "bundles": { "<bundle name>": { "dependencies": ["<bundle name>", ...] }, ... }  (a "hash" is ignored)
// Each scene name is registered with SceneManager (unless a builder is registered already) as a scene whose
// builder creates one empty root object named after the scene, so SceneManager.LoadSceneAsync(name, Additive) loads it.
// AssetBundleLoader reads its manifest bundle "ManifestBundle", whose manifest asset is named "AssetBundleManifest"
// (it loads "assetbundlemanifest"), e.g.
//   {"name": "ManifestBundle", "assets": {"AssetBundleManifest": {"type": "AssetBundleManifest",
//     "bundles": {"cubes": {"hash": "0123456789abcdef0123456789abcdef", "dependencies": ["textures"]}, "textures": {"hash": "...", "dependencies": []}}}}}
// and AssetBundleMap.json (plain JSON, not a bundle): {"data": [{"assetName": "Cube.prefab", "assetBundleName": "cubes"}, ...]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly AssetBundleData m_Data;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundle(AssetBundleData data)
        {
            m_Data = data;
            name = data.name;
            foreach (var scene in data.scenes)
            {
                if (!SceneManager.IsRegistered(scene)) SceneManager.Register(scene, () => new GameObject(scene));
            }
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            var key = m_Data.Find(name);
            if (key == null) return null;
            if (!m_Loaded.TryGetValue(key, out var asset)) m_Loaded[key] = asset = Create(key, m_Data.assets[key]);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(LoadAsset(name));

        Object Create(string key, AssetEntry entry)
        {
            var baseName = Path.GetFileNameWithoutExtension(key);
            switch (entry.type)
            {
                case "AssetBundleManifest":
                    return new AssetBundleManifest(entry.bundles) { name = "AssetBundleManifest" };
                case "GameObject":
                    var path = entry.path;
                    if (path == null)
                    {
                        path = "AssetBundles/" + m_Data.name + "/" + key;
                        Resources.RegisterPrefab(path, () => new GameObject(baseName));
                    }
                    return Resources.Load<GameObject>(path);
                default:
                    var type = typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == entry.type && typeof(Object).IsAssignableFrom(t));
                    return Resources.Load(entry.path ?? baseName, type ?? typeof(Object));
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
        public override bool isDone => true;
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, BundleInfo> m_Bundles;
        internal AssetBundleManifest(Dictionary<string, BundleInfo> bundles) { m_Bundles = bundles; }

        /// <summary>Direct and indirect dependencies, each after its own dependencies.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var seen = new HashSet<string> { assetBundleName };
            void Visit(string bundle)
            {
                if (!m_Bundles.TryGetValue(bundle, out var info)) return;
                foreach (var dep in info.dependencies)
                {
                    if (!seen.Add(dep)) continue;
                    Visit(dep);
                    result.Add(dep);
                }
            }
            Visit(assetBundleName);
            return result.ToArray();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName) => default;
    }

    // Downloads aren't cached here, so a bundle's hash is never compared and carries no value.
    public struct Hash128 { }

    public static class Caching
    {
        public static bool ready => true;
    }

    internal sealed class BundleInfo
    {
        public string[] dependencies = Array.Empty<string>();
    }

    internal sealed class AssetEntry
    {
        public string type;
        public string path;
        public Dictionary<string, BundleInfo> bundles;
    }

    /// <summary>A downloaded bundle file, parsed off the main thread; objects are made later by AssetBundle.</summary>
    internal sealed class AssetBundleData
    {
        public string name = "";
        public readonly Dictionary<string, AssetEntry> assets = new Dictionary<string, AssetEntry>();
        public readonly List<string> scenes = new List<string>();

        public string Find(string assetName)
        {
            if (assetName == null) return null;
            if (assets.ContainsKey(assetName)) return assetName;
            var same = StringComparer.OrdinalIgnoreCase;
            return assets.Keys.FirstOrDefault(k => same.Equals(k, assetName))
                ?? assets.Keys.FirstOrDefault(k => same.Equals(Path.GetFileName(k), assetName)
                                                   || same.Equals(Path.GetFileNameWithoutExtension(k), assetName));
        }

        public static AssetBundleData Parse(byte[] body, out string problem)
        {
            problem = null;
            try
            {
                using var doc = JsonDocument.Parse(body);
                var root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object) { problem = "not a JSON object"; return null; }
                var data = new AssetBundleData();
                if (root.TryGetProperty("name", out var n) && n.ValueKind == JsonValueKind.String) data.name = n.GetString();
                if (root.TryGetProperty("scenes", out var scenes))
                    foreach (var s in scenes.EnumerateArray()) data.scenes.Add(s.GetString());
                if (root.TryGetProperty("assets", out var assets))
                {
                    foreach (var a in assets.EnumerateObject())
                    {
                        var entry = new AssetEntry { type = Str(a.Value, "type") ?? "Object", path = Str(a.Value, "path") };
                        if (entry.type == "AssetBundleManifest")
                        {
                            entry.bundles = new Dictionary<string, BundleInfo>();
                            if (a.Value.TryGetProperty("bundles", out var bundles))
                                foreach (var b in bundles.EnumerateObject())
                                    entry.bundles[b.Name] = new BundleInfo
                                    {
                                        dependencies = b.Value.TryGetProperty("dependencies", out var deps)
                                            ? deps.EnumerateArray().Select(d => d.GetString()).ToArray()
                                            : Array.Empty<string>(),
                                    };
                        }
                        data.assets[a.Name] = entry;
                    }
                }
                return data;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                problem = e.Message;
                return null;
            }
        }

        static string Str(JsonElement e, string property) =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(property, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
    }
}
