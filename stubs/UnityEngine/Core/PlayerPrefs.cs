// Engine stand-in for Unity: PlayerPrefs kept in a file of the run folder, written on Save and on quit.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.runFolder, "PlayerPrefs.xml");
                if (s_values != null && s_file == file) return s_values;
                s_file = file;
                s_values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (XElement e in XElement.Load(file).Elements())
                    {
                        string key = (string)e.Attribute("key");
                        string value = e.Value;
                        if (e.Name == "int") s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        else if (e.Name == "float") s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        else s_values[key] = value;
                    }
                return s_values;
            }
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            XElement root = new XElement("PlayerPrefs");
            foreach (KeyValuePair<string, object> p in Values)
            {
                string kind = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                root.Add(new XElement(kind, new XAttribute("key", p.Key), string.Format(CultureInfo.InvariantCulture, "{0}", p.Value)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            root.Save(s_file);
        }
    }
}
