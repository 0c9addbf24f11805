// Stand-in for the Unity engine's Resources (text files from the output's Resources/ folder, prefabs from a host provider, blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Func<string, Type, Object> provider;
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".txt", ".json", ".xml", ".bytes" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            Object cached;
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out cached) && cached != null) return cached;
            string shortName = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (!File.Exists(file)) continue;
                    TextAsset t = new TextAsset(File.ReadAllText(file));
                    t.data = File.ReadAllBytes(file);
                    t.name = shortName;
                    return cache[key] = t;
                }
            Object o = provider == null ? null : provider(path, type);
            if (o is GameObject && typeof(Component).IsAssignableFrom(type)) o = ((GameObject)o).GetComponent(type);
            if (o != null) return o;
            // A missing sprite, clip, texture or material gives a blank named object in this stub,
            // where Unity's Resources.Load returns null.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(Material))
            {
                o = (Object)Activator.CreateInstance(type);
                o.name = shortName;
                return cache[key] = o;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// The asset loads before this returns, while Unity loads it in the background over later
        /// frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { loaded = Load(path, type) }; }
        /// <summary>
        /// This frees nothing in this stub, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
