// Stand-in for the Unity engine: Resources, read from plain files under Resources.Root.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Stand-in only: the folder that holds the resources.
        public static string Root
        {
            get { return root; }
            set
            {
                root = value;
                ClearCache();
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // GameObject <- .prefab, TextAsset <- .json/.txt/.bytes, ScriptableObject <- .asset (JSON),
        // Sprite <- blank placeholder; anything missing gives null. Cached by path and type.
        private static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path.ToLowerInvariant();
            if (cache.TryGetValue(key, out Object cached) && cached)
            {
                return cached;
            }
            Object asset = LoadUncached(path, systemTypeInstance);
            if (asset)
            {
                cache[key] = asset;
            }
            return asset;
        }

        // The text assets under path (the only kind the game loads so).
        public static T[] LoadAll<T>(string path) where T : TextAsset
        {
            var result = new List<T>();
            string dir = Resolve(path, "");
            if (dir != null && Directory.Exists(dir))
            {
                var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                    string assetPath = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (Array.IndexOf(textExtensions, Path.GetExtension(file)) >= 0)
                    {
                        result.Add(Load<T>(assetPath));
                    }
                }
            }
            return result.ToArray();
        }

        // Loads at once; the request is already done.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true, progress = 1f };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(cache))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    cache.Remove(pair.Key);
                }
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed and the operation is already finished on return, whereas Unity's
            // UnloadUnusedAssets unloads unreferenced assets and completes on a later frame.
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static Object LoadUncached(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file;
            if (type == typeof(GameObject))
            {
                file = Resolve(path, ".prefab");
                return file == null ? null : PrefabLoader.Load(File.ReadAllText(file), path);
            }
            if (type == typeof(TextAsset))
            {
                foreach (string ext in textExtensions)
                {
                    file = Resolve(path, ext);
                    if (file != null)
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = name };
                    }
                }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                file = Resolve(path, ".asset");
                if (file == null)
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                return so;
            }
            // Any Sprite request gets a new blank sprite named after the path, even when no file
            // exists there, whereas Unity returns null for a path with no sprite.
            return type == typeof(Sprite) ? new Sprite { name = name } : null;
        }

        // The file for an asset path plus extension; like Unity, the path's case does not matter.
        private static string Resolve(string path, string extension)
        {
            string exact = Path.Combine(root, path + extension);
            if (File.Exists(exact) || (extension == "" && Directory.Exists(exact)))
            {
                return exact;
            }
            string current = root;
            string[] parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(current))
                {
                    return null;
                }
                bool last = i == parts.Length - 1;
                string match = null;
                foreach (string entry in Directory.EnumerateFileSystemEntries(current))
                {
                    bool isFile = File.Exists(entry);
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase)
                        && (last ? isFile != (extension == "") : !isFile))
                    {
                        match = entry;
                        break;
                    }
                }
                if (match == null)
                {
                    return null;
                }
                current = match;
            }
            return current;
        }
    }
}
