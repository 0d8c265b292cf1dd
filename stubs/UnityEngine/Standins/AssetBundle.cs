// Part of the stand-in for Unity's asset bundles, written from the game's callers: a pack is a blank placeholder file
// whose asset names come from its index; it is loaded, cached and unloaded for real. The file is text: the header
// line "UnityRaw" (or "UnityWeb" for a compressed one), then one asset per line: its name, or its name, a tab and
// the asset's bytes in base64. An asset is made for the type asked: a TextAsset holds the bytes (none for a name
// alone); with bytes, a name ending in .prefab or .asset is read as Resources reads those files; otherwise the asset
// is a blank object of its type (a GameObject for a prefab, a blank texture, sound or material).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        readonly List<string> m_names = new List<string>();
        readonly Dictionary<string, byte[]> m_contents = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        string m_source;

        AssetBundle() { }

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            return Open(File.ReadAllBytes(path), Path.GetFullPath(path));
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return Open(binary, null); }

        // Reads a bundle file; null (with Unity's error) when it is not one, or when the same file is loaded already.
        internal static AssetBundle Open(byte[] bytes, string source)
        {
            string[] lines = Encoding.UTF8.GetString(bytes ?? new byte[0]).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
            string header = lines[0].Trim();
            if (header != "UnityRaw" && header != "UnityWeb")
            {
                Debug.LogError("The asset bundle '" + source + "' can't be loaded because it was not built with the right version or build target.");
                return null;
            }
            if (source != null)
            {
                AssetBundle loaded;
                if (s_loaded.TryGetValue(source, out loaded) && loaded)
                {
                    Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            }
            AssetBundle bundle = new AssetBundle { m_source = source, name = source != null ? Path.GetFileNameWithoutExtension(source.Split('#')[0]) : "" };
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0) continue;
                int tab = line.IndexOf('\t');
                string assetName = tab >= 0 ? line.Substring(0, tab).Trim() : line;
                bundle.m_names.Add(assetName);
                if (tab >= 0) bundle.m_contents[assetName] = Convert.FromBase64String(line.Substring(tab + 1).Trim());
            }
            if (source != null) s_loaded[source] = bundle;
            return bundle;
        }

        public Object mainAsset { get { return m_names.Count > 0 ? Load(m_names[0]) : null; } }

        public bool Contains(string name) { return Entry(name) != null; }

        public string[] GetAllAssetNames() { return m_names.ToArray(); }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            string entry = Entry(name);
            if (entry == null || !this) return null;
            string key = entry + "|" + type.FullName;
            Object asset;
            if (m_assets.TryGetValue(key, out asset) && asset) return asset;
            asset = Make(entry, type);
            if (asset == null) return null;
            m_assets[key] = asset;
            return asset;
        }

        public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

        public Object LoadAsset(string name) { return Load(name); }

        public Object LoadAsset(string name, Type type) { return Load(name, type); }

        public T LoadAsset<T>(string name) where T : Object { return Load<T>(name); }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest(Load(name, type));
            request.Complete();
            return request;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return LoadAsync(name, type); }

        public Object[] LoadAll() { return LoadAll(typeof(Object)); }

        public Object[] LoadAll(Type type)
        {
            List<Object> all = new List<Object>();
            foreach (string n in m_names)
            {
                Object o = Load(n, type);
                if (o != null) all.Add(o);
            }
            return all.ToArray();
        }

        public Object[] LoadAllAssets() { return LoadAll(); }

        public Object[] LoadAllAssets(Type type) { return LoadAll(type); }

        // Frees the bundle (it then equals null); with unloadAllLoadedObjects, the assets made from it too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in m_assets.Values) Engine.DestroyNow(asset);
            m_assets.Clear();
            if (m_source != null && s_loaded.ContainsKey(m_source) && ReferenceEquals(s_loaded[m_source], this)) s_loaded.Remove(m_source);
            m_destroyed = true;
        }

        internal static bool AnyLoaded()
        {
            foreach (AssetBundle b in s_loaded.Values) if (b) return true;
            return false;
        }

        // A name matches an entry as written, or without its folders and extension (case does not matter).
        string Entry(string name)
        {
            if (name == null) return null;
            foreach (string n in m_names) if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return n;
            foreach (string n in m_names)
                if (string.Equals(Path.GetFileNameWithoutExtension(n), name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(Path.ChangeExtension(n, null), name, StringComparison.OrdinalIgnoreCase)) return n;
            return null;
        }

        Object Make(string entry, Type type)
        {
            byte[] content;
            m_contents.TryGetValue(entry, out content);
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            Object asset;
            if (content != null && (ext == ".prefab" || ext == ".asset"))
            {
                string file = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N") + ext);
                File.WriteAllBytes(file, content);
                try { asset = Resources.LoadFile(file, type); }
                finally { File.Delete(file); }
            }
            else asset = Blank(type, ext, content);
            if (asset == null || !type.IsInstanceOfType(asset)) return null;
            asset.name = Path.GetFileNameWithoutExtension(entry);
            return asset;
        }

        static Object Blank(Type type, string ext, byte[] content)
        {
            if (type == typeof(Object))
            {
                if (content != null || Array.IndexOf(TextExtensions, ext) >= 0) type = typeof(TextAsset);
                else if (ext == ".png" || ext == ".jpg" || ext == ".tga" || ext == ".psd") type = typeof(Texture2D);
                else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") type = typeof(AudioClip);
                else if (ext == ".mat") type = typeof(Material);
                else type = typeof(GameObject);
            }
            if (type == typeof(TextAsset)) return new TextAsset(content ?? new byte[0]);
            if (type == typeof(GameObject)) return new GameObject("GameObject", false);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject go = new GameObject("GameObject", false);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
            if (type == typeof(Material)) return new Material((Shader)null);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) return ScriptableObject.CreateInstance(type);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            return (Object)Activator.CreateInstance(type);
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }

        public Object asset { get; private set; }
        public Object[] allAssets { get { return asset != null ? new[] { asset } : new Object[0]; } }
    }

    // The cache of downloaded bundles, under Application.temporaryCachePath/UnityCache: one file per url and version,
    // with its expiry (the last use plus expirationDelay, in real time) beside it. An expired entry is removed.
    public static class Caching
    {
        static readonly object s_lock = new object();

        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static bool compressionEnabled { get; set; } = true;

        public static long spaceOccupied
        {
            get
            {
                lock (s_lock)
                {
                    Expire();
                    long total = 0;
                    foreach (string f in Directory.GetFiles(Folder, "*.bundle")) total += new FileInfo(f).Length;
                    return total;
                }
            }
        }

        public static long spaceFree { get { return Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied); } }

        public static bool IsVersionCached(string url, int version)
        {
            lock (s_lock)
            {
                Expire();
                return File.Exists(BundlePath(url, version));
            }
        }

        public static bool MarkAsUsed(string url, int version)
        {
            lock (s_lock)
            {
                Expire();
                if (!File.Exists(BundlePath(url, version))) return false;
                Touch(url, version);
                return true;
            }
        }

        // Empties the cache; false while a bundle is loaded, as Unity will not clean then.
        public static bool CleanCache()
        {
            if (AssetBundle.AnyLoaded()) return false;
            lock (s_lock)
            {
                foreach (string f in Directory.GetFiles(Folder)) File.Delete(f);
            }
            return true;
        }

        internal static byte[] Read(string url, int version)
        {
            lock (s_lock)
            {
                Expire();
                string path = BundlePath(url, version);
                if (!enabled || !File.Exists(path)) return null;
                Touch(url, version);
                return File.ReadAllBytes(path);
            }
        }

        internal static void Write(string url, int version, byte[] bytes)
        {
            if (!enabled) return;
            lock (s_lock)
            {
                File.WriteAllBytes(BundlePath(url, version), bytes);
                Touch(url, version);
            }
        }

        static string Folder
        {
            get
            {
                string folder = Path.Combine(Application.temporaryCachePath, "UnityCache");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string BundlePath(string url, int version)
        {
            byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(url));
            return Path.Combine(Folder, BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant() + "_" + version + ".bundle");
        }

        static void Touch(string url, int version)
        {
            long expires = DateTime.UtcNow.AddSeconds(expirationDelay).Ticks;
            File.WriteAllText(Path.ChangeExtension(BundlePath(url, version), ".expires"), expires + "\n" + url + "\n");
        }

        static void Expire()
        {
            long now = DateTime.UtcNow.Ticks;
            foreach (string info in Directory.GetFiles(Folder, "*.expires"))
            {
                long expires;
                string[] lines = File.ReadAllLines(info);
                if (lines.Length > 0 && long.TryParse(lines[0], out expires) && expires >= now) continue;
                File.Delete(Path.ChangeExtension(info, ".bundle"));
                File.Delete(info);
            }
        }
    }
}
