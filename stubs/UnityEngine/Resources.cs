// Stand-in for the Unity engine (UnityEngine.dll): Resources from <dataPath>/Resources. A text file
// is a TextAsset; "name.json" loaded as a component type is a prefab holding that component with
// its serialized fields read from the JSON (as JsonUtility.FromJsonOverwrite reads them); an image file
// ("name.png") is a blank Sprite or Texture (the pixels are not read); other asset kinds are absent (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        static Object Load(string path, Type type)
        {
            var full = Path.Combine(Application.dataPath, "Resources", path.Trim('/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
            return files.Select(f => FromFile(f, type)).FirstOrDefault(o => o != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Application.dataPath, "Resources", path.Trim('/'));
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }

        // The asset a file gives for the requested type, made once and kept (as Unity keeps loaded assets).
        static Object FromFile(string file, Type type)
        {
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            bool image = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
            bool prefab = json && (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object));
            if (image ? type != typeof(Sprite) && !type.IsAssignableFrom(typeof(Texture2D)) : !prefab && !type.IsAssignableFrom(typeof(TextAsset))) return null;
            var key = file + "|" + type.FullName;
            if (cache.TryGetValue(key, out var cached) && cached != null) return cached;
            string text = image ? null : File.ReadAllText(file), name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            using (Engine.AssetScope())
            {
                if (image) asset = type == typeof(Sprite) ? new Sprite { name = name, isAsset = true } : new Texture2D { name = name, isAsset = true };
                else if (!prefab) asset = new TextAsset(text) { name = name, isAsset = true };
                else
                {
                    var go = new GameObject(name);
                    asset = go;
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        asset = go.GetComponent(type) ?? go.AddComponent(type);
                        JsonConvert.PopulateObject(text, asset, Serialization.Json);
                    }
                }
            }
            return cache[key] = asset;
        }
    }
}
