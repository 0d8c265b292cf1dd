// Engine stand-in for Unity: Resources.Load reads Assets/Resources. A prefab is a plain XML file (.prefab) of
// GameObjects and components with field values; text files are TextAssets; a file of art (image, sound, model)
// is a blank placeholder of its type; an asset (.asset) is a ScriptableObject with field values.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] TextureExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".exr" };
        static readonly string[] AudioExtensions = { ".wav", ".ogg", ".mp3", ".aif" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_loaded.TryGetValue(key, out cached) && cached) return cached;
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            string baseName = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(folder, baseName + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != baseName) continue;
                Object asset = LoadFile(file, systemTypeInstance);
                if (asset == null) continue;
                asset.name = baseName;
                s_loaded[key] = asset;
                return asset;
            }
            return null;
        }

        // An asset by its project path ("Assets/Configs/XML/X.xml"), as the editor loads it; null if there is none.
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string file = Path.Combine(Path.GetDirectoryName(Application.dataPath) ?? "", assetPath);
            if (!File.Exists(file)) return null;
            Object asset = LoadFile(file, type);
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // done at the end of the frame, as Unity's unloading is never done at once
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            Engine.CompleteAtFrameEnd(op);
            return op;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        internal static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = null;
            if (ext == ".prefab")
            {
                GameObject go = PrefabReader.Read(file);
                asset = type.IsAssignableFrom(typeof(GameObject)) ? go : (Object)go.GetComponent(type);
            }
            else if (ext == ".asset") asset = PrefabReader.ReadAsset(file, type);
            else if (Array.IndexOf(TextExtensions, ext) >= 0) asset = new TextAsset(File.ReadAllBytes(file));
            else if (Array.IndexOf(TextureExtensions, ext) >= 0) asset = new Texture2D(2, 2);
            else if (Array.IndexOf(AudioExtensions, ext) >= 0) asset = new AudioClip();
            else if (ext == ".mat") asset = new Material((Shader)null);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this(new byte[0]) { }

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return m_bytes; } }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Lifecycle(so, "Awake");
            Messages.Lifecycle(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Engine.FindType(className)); }
    }
}
