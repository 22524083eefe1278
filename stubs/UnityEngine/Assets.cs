// Stands in for Unity's asset loading (AssetBundle), PlayerPrefs and WWW: missing art comes back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<(string, Type), Object> m_assets = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// Unlike Unity, which returns null when the file is missing, this stub never opens the
        /// file and returns a new bundle for any path not already loaded.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (s_loaded.ContainsKey(path)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            return s_loaded[path] = new AssetBundle { name = path };
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        /// <summary>
        /// Where Unity returns null for a name the bundle lacks, this stub makes a blank object for
        /// any name and caches it per name and type. A GameObject gets its fields from
        /// StreamingAssets/Prefabs/&lt;name&gt;.json when that file exists. An untyped or Object
        /// request becomes a GameObject request.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(Object)) type = typeof(GameObject);
            if (!m_assets.TryGetValue((name, type), out var asset)) m_assets[(name, type)] = asset = Blank(name, type);
            return asset;
        }
        /// <summary>
        /// Unity returns every asset in the bundle, but this stub returns one asset, named after
        /// the bundle's file name without its extension.
        /// </summary>
        public T[] LoadAllAssets<T>() where T : Object => new[] { LoadAsset<T>(Path.GetFileNameWithoutExtension(name)) };
        public Object[] LoadAllAssets() => new[] { LoadAsset(Path.GetFileNameWithoutExtension(name)) };
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(name);
            if (unloadAllLoadedObjects) foreach (var a in m_assets.Values) a.m_destroyed = true;
            m_destroyed = true;
        }

        static Object Blank(string name, Type type)
        {
            if (type != typeof(GameObject))
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            var go = new GameObject(name) { m_placeholder = true, m_asset = true };
            Engine.s_objects.Remove(go);
            var file = Path.Combine(Application.streamingAssetsPath, "Prefabs", name + ".json");
            if (File.Exists(file)) Fill(go, File.ReadAllText(file));
            return go;
        }

        // { "tag": "T", "active": false, "placeholder": false (authored: Find no longer makes children), "localPosition": {"x":0,"y":0,"z":0} (any Transform/RectTransform member),
        //   "ComponentType": { "field": value, ... }, "children": { "name or a/b": { same form } } }
        static void Fill(GameObject go, string json)
        {
            using var doc = JsonDocument.Parse(json);
            Fill(go, doc.RootElement, new JsonSerializerOptions { IncludeFields = true });
        }

        static void Fill(GameObject go, JsonElement data, JsonSerializerOptions options)
        {
            foreach (var entry in data.EnumerateObject())
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                if (entry.Name == "tag") go.tag = entry.Value.GetString();
                else if (entry.Name == "active") go.m_activeSelf = entry.Value.GetBoolean();
                else if (entry.Name == "placeholder") go.m_placeholder = entry.Value.GetBoolean();
                else if (entry.Name == "children")
                    foreach (var child in entry.Value.EnumerateObject()) Fill(go.transform.Find(child.Name).gameObject, child.Value, options);
                else if (typeof(RectTransform).GetProperty(entry.Name) is PropertyInfo p) p.SetValue(go.transform, entry.Value.Deserialize(p.PropertyType, options));
                else if (typeof(RectTransform).GetField(entry.Name) is FieldInfo tf) tf.SetValue(go.transform, entry.Value.Deserialize(tf.FieldType, options));
                else if (FindType(entry.Name) is Type type)
                {
                    var c = go.GetComponent(type);
                    foreach (var field in entry.Value.EnumerateObject())
                    {
                        var f = type.GetField(field.Name, all);
                        if (f == null) Debug.LogError("Prefab data names an unknown field " + entry.Name + "." + field.Name);
                        else f.SetValue(c, field.Value.Deserialize(f.FieldType, options));
                    }
                }
                else Debug.LogError("Prefab data names an unknown component " + entry.Name);
            }
        }

        static Type FindType(string name)
        {
            foreach (var asm in AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly).Assemblies)
                foreach (var t in asm.GetTypes())
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_values;
        /// <summary>
        /// Unity keeps these values in platform storage; this stub keeps them in a JSON file named
        /// by PLAYER_PREFS, or in the user's home folder.
        /// </summary>
        static string FilePath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PLAYER_PREFS");
                return string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_playerprefs.json") : env;
            }
        }
        static Dictionary<string, JsonElement> Values => s_values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        /// <summary>
        /// Each set rewrites the file at once, whereas Unity writes on PlayerPrefs.Save or on quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }

        public void Dispose() { }
    }
}
