// Stand-in for UnityEngine's Resources and TextAsset (the engine is not here). Paths are matched case-insensitively,
// without extension, as in Unity:
// - a GameObject is the prefab the start registered for the path (Engine.RegisterPrefab), or null;
// - a TextAsset is the file <AppContext.BaseDirectory>/Resources/<path>.<any extension> (src/Resources is copied
//   there), or null;
// - any other asset type (Texture2D, AudioClip, Material, Font, ...) is a blank placeholder of that type, named by its
//   path and cached per path, since the game's art and sound are not here;
// - Load(path) without a type tries the prefab, then the file, then gives a placeholder: an AudioClip under "Sounds/",
//   a Texture2D anywhere else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, string> s_Files;   // key (lower case, no extension) -> file
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        internal static string Key(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        static string FileFor(string key)
        {
            if (s_Files == null)
            {
                s_Files = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                {
                    var files = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
                    files.Sort(StringComparer.Ordinal);
                    foreach (string f in files)
                    {
                        if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                        string rel = Path.GetRelativePath(root, f);
                        string k = Key(Path.Combine(Path.GetDirectoryName(rel) ?? "", Path.GetFileNameWithoutExtension(rel)));
                        if (!s_Files.ContainsKey(k)) s_Files[k] = f;
                    }
                }
            }
            return s_Files.TryGetValue(key, out string file) ? file : null;
        }

        public static Object Load(string path)
        {
            GameObject prefab = Engine.LoadPrefab(path);
            if ((object)prefab != null) return prefab;
            TextAsset text = LoadText(path);
            if ((object)text != null) return text;
            return Placeholder(path, Key(path).StartsWith("sounds/", StringComparison.Ordinal) ? typeof(AudioClip) : typeof(Texture2D));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type == typeof(Object)) return Load(path);
            if (type == typeof(GameObject)) return Engine.LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Engine.LoadPrefab(path)?.GetComponent(type);
            if (type == typeof(TextAsset)) return LoadText(path);
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) return Placeholder(path, type);
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The registered prefabs under the folder (for GameObject; other types: none), in path order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Key(path);
            var found = new List<T>();
            if (typeof(T) == typeof(GameObject))
            {
                foreach (string k in Engine.PrefabPathsUnder(folder))
                    if (Engine.LoadPrefab(k) is T prefab) found.Add(prefab);
            }
            return found.ToArray();
        }

        /// <summary>Placeholders hold nothing worth freeing: a no-op.</summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        static TextAsset LoadText(string path)
        {
            string key = Key(path);
            if (s_Assets.TryGetValue(key + "|text", out Object cached)) return (TextAsset)cached;
            string file = FileFor(key);
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            s_Assets[key + "|text"] = asset;
            return asset;
        }

        static Object Placeholder(string path, Type type)
        {
            string cacheKey = Key(path) + "|" + type.FullName;
            if (!s_Assets.TryGetValue(cacheKey, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = (path ?? "").Replace('\\', '/');
                s_Assets[cacheKey] = asset;
            }
            return asset;
        }
    }

    /// <summary>A text file asset; text is read as UTF-8 (a byte order mark is dropped).</summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) m_Text = reader.ReadToEnd();
                }
                return m_Text;
            }
        }
        public override string ToString() { return text; }
    }
}
