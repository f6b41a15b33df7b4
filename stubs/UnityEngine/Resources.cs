// Stand-in for the Unity engine (Resources, TextAsset, ScriptableObject): assets the host registers by path, text files from a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Engine.NewInstance(type);
            Engine.FillSerializedDefaults(so, 0);
            Engine.CallMagic(so, "Awake");
            Engine.CallMagic(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        [SerializeField] private string m_Text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        internal static TextAsset FromBytes(byte[] bytes)
        {
            return new TextAsset(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'));
        }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Folder the TextAssets are read from (a file Folder/path.ext is the asset "path").</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static string Clean(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        /// <summary>Host side: makes an asset (prefab GameObject, ScriptableObject, ...) loadable under a path.</summary>
        public static void Register(string path, Object asset)
        {
            path = Clean(path);
            if (asset != null && string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            assets[path] = asset;
        }

        internal static void Clear() { assets.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            path = Clean(path);
            if (assets.TryGetValue(path, out Object asset) && asset != null)
            {
                Object match = Match(asset, type);
                if (match != null) return match;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                // Each call reads the file again and returns a new TextAsset, where Unity returns
                // the same loaded object for repeated loads. A file with any extension counts
                // here, while Unity makes TextAssets only from certain text and byte file types.
                if (file != null) return Named(TextAsset.FromBytes(File.ReadAllBytes(file)), path);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            path = Clean(path);
            string prefix = path.Length == 0 ? "" : path + "/";
            var found = assets.Where(kv => (kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) && kv.Value != null)
                .OrderBy(kv => kv.Key, StringComparer.Ordinal)
                .Select(kv => Match(kv.Value, type))
                .Where(o => o != null)
                .ToList();
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.Combine(Folder, path);
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        string rel = Clean(Path.GetRelativePath(Folder, file));
                        rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                        if (!assets.ContainsKey(rel)) found.Add(Named(TextAsset.FromBytes(File.ReadAllBytes(file)), rel));
                    }
            }
            return found.ToArray();
        }

        private static Object Named(Object o, string path)
        {
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }

        /// <summary>The asset itself if it is of the type, or the component of that type on a prefab.</summary>
        private static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Folder, path);
            string dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }
    }
}
