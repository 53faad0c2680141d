// Stand-in for UnityEngine.Resources and TextAsset: assets from the output's Resources/ folder, prefabs the host registers, blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>The bytes read as UTF-8 (a byte-order mark is dropped).</summary>
        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Assets by path under Resources/ in the output folder, without extension, '/' between folders:
    /// a ScriptableObject is "path.json" holding its serialized fields (a field that references another asset
    /// holds that asset's path, loaded the same way); a TextAsset is "path.txt", "path.json" or "path.bytes";
    /// a GameObject (or a component on it) is the prefab the host put in Prefabs under that path;
    /// an AudioClip (one second of silence), Sprite, Texture2D or AudioMixer is a blank one named after the path's
    /// last part; an AudioMixerGroup belongs to the AudioMixer named by its path's folder. Each asset is loaded
    /// once per path and kept.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes" };
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>The prefabs Load finds by path: the host fills this (with objects made by EngineHost.Prefab).</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void Reset()
        {
            _cache.Clear();
            Prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return LoadPrefab(path, type);
            }
            string key = type.FullName + ":" + path;
            if (_cache.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            Object asset = LoadAsset(path, type, key);
            if (asset != null)
            {
                _cache[key] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string folder = (path ?? string.Empty).Trim('/');
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return Prefabs.Keys
                    .Where(p => folder.Length == 0 || p.StartsWith(folder + "/", StringComparison.Ordinal))
                    .OrderBy(p => p, StringComparer.Ordinal)
                    .Select(p => LoadPrefab(p, type))
                    .Where(o => o != null)
                    .ToArray();
            }
            List<Object> found = new List<Object>();
            string directory = Path.Combine(Folder, folder);
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(directory))
            {
                IEnumerable<string> paths = Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
                    .Where(f => TextExtensions.Contains(Path.GetExtension(f)))
                    .Select(f => Path.GetRelativePath(Folder, f))
                    .Select(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
                    .Distinct()
                    .OrderBy(p => p, StringComparer.Ordinal);
                foreach (string assetPath in paths)
                {
                    found.Add(Load(assetPath, typeof(TextAsset)));
                }
            }
            return found.ToArray();
        }

        /// <summary>Nothing is unloaded (a loaded asset is kept); the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static Object LoadPrefab(string path, Type type)
        {
            if (!Prefabs.TryGetValue(path, out GameObject prefab) || prefab == null)
            {
                return null;
            }
            return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
        }

        private static Object LoadAsset(string path, Type type, string key)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(Folder, path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                type = ScriptType(file) ?? type;
                return type.IsAbstract ? null : LoadScriptableObject(file, type, name, key);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in TextExtensions)
                {
                    string file = Path.Combine(Folder, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = name };
                    }
                }
                return null;
            }
            if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                return new Texture2D(2, 2) { name = name };
            }
            if (type == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            if (type == typeof(AudioClip))
            {
                return AudioClip.Create(name, 44100, 1, 44100, false);
            }
            if (type == typeof(AudioMixer))
            {
                return new AudioMixer { name = name };
            }
            if (type == typeof(AudioMixerGroup))
            {
                string folder = path.Contains('/') ? path.Substring(0, path.LastIndexOf('/')) : "AudioMixer";
                return new AudioMixerGroup { name = name, audioMixer = Load<AudioMixer>(folder) };
            }
            return null;
        }

        /// <summary>The class an asset names in its "m_Script" field, as a Unity asset names its script; null when it names none.</summary>
        private static Type ScriptType(string file)
        {
            string script = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_Script"];
            return script == null ? null : AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(script)).FirstOrDefault(found => found != null);
        }

        /// <summary>Fields first (from the JSON), then Awake and OnEnable; a JSON error is logged and gives null.</summary>
        private static Object LoadScriptableObject(string file, Type type, string name, string key)
        {
            string json = File.ReadAllText(file);
            JsonSerializerSettings settings = UnitySerialization.Settings(new AssetPathConverter());
            try
            {
                return ScriptableObject.CreateInstance(type, asset =>
                {
                    asset.name = name;
                    _cache[key] = asset;
                    JsonConvert.PopulateObject(json, asset, settings);
                });
            }
            catch (JsonException e)
            {
                _cache.Remove(key);
                Debug.LogError("Resources.Load: " + file + ": " + e.Message);
                return null;
            }
        }

        /// <summary>Reads a field that references an asset: its Resources path, loaded as the field's type.</summary>
        internal sealed class AssetPathConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                if (reader.TokenType != JsonToken.String)
                {
                    throw new JsonSerializationException("A reference to a " + objectType.Name + " must be a Resources path, at " + reader.Path);
                }
                return Load((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
