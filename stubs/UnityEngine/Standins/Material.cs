// Part of the engine stand-in for Unity, written from the game's callers: a material keeps its shader, property
// values and keywords in dictionaries; a shader is a name, and the global shader values are kept the same way.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        Dictionary<string, Matrix4x4> m_matrices = new Dictionary<string, Matrix4x4>();
        List<string> m_keywords = new List<string>();
        int m_owner;
        int m_renderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
            m_owner = GetInstanceID();
        }

        public Material(Material source)
        {
            m_owner = GetInstanceID();
            name = source.name;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
            m_renderQueue = source.m_renderQueue;
        }

        // Unity 4 compiles a material from shader source text; the stand-in takes the shader's name from it.
        public Material(string contents)
        {
            Match m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
            shader = Shader.Find(m.Success ? m.Groups[1].Value : "");
            name = shader.name;
            m_owner = GetInstanceID();
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // Kept as Unity keeps it, in the texture's scale-and-offset vector "_MainTex_ST" (x, y scale; z, w offset).
        public Vector2 mainTextureOffset
        {
            get { Vector4 st = HasProperty("_MainTex_ST") ? GetVector("_MainTex_ST") : new Vector4(1f, 1f, 0f, 0f); return new Vector2(st.z, st.w); }
            set { Vector4 st = HasProperty("_MainTex_ST") ? GetVector("_MainTex_ST") : new Vector4(1f, 1f, 0f, 0f); SetVector("_MainTex_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        }

        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; }
            set { m_renderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { return m_keywords.ToArray(); }
            set
            {
                Own();
                m_keywords = new List<string>(value ?? new string[0]);
            }
        }

        // A copy made by Instantiate shares the dictionaries until it writes to them.
        void Own()
        {
            if (m_owner == GetInstanceID()) return;
            m_owner = GetInstanceID();
            m_floats = new Dictionary<string, float>(m_floats);
            m_vectors = new Dictionary<string, Vector4>(m_vectors);
            m_textures = new Dictionary<string, Texture>(m_textures);
            m_matrices = new Dictionary<string, Matrix4x4>(m_matrices);
            m_keywords = new List<string>(m_keywords);
        }

        public bool HasProperty(string propertyName)
        {
            return m_floats.ContainsKey(propertyName) || m_vectors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName) || m_matrices.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value) { Own(); m_floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetColor(string propertyName, Color color) { SetVector(propertyName, color); }

        public Color GetColor(string propertyName)
        {
            Vector4 v;
            return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : (propertyName == "_Color" ? Color.white : Color.clear);
        }

        public void SetVector(string propertyName, Vector4 vector) { Own(); m_vectors[propertyName] = vector; }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            return m_vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero;
        }

        public void SetTexture(string propertyName, Texture texture) { Own(); m_textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetMatrix(string propertyName, Matrix4x4 matrix) { Own(); m_matrices[propertyName] = matrix; }

        public void EnableKeyword(string keyword)
        {
            if (m_keywords.Contains(keyword)) return;
            Own();
            m_keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword) { Own(); m_keywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_owner = GetInstanceID();
            m_floats = new Dictionary<string, float>(mat.m_floats);
            m_vectors = new Dictionary<string, Vector4>(mat.m_vectors);
            m_textures = new Dictionary<string, Texture>(mat.m_textures);
            m_matrices = new Dictionary<string, Matrix4x4>(mat.m_matrices);
            m_keywords = new List<string>(mat.m_keywords);
        }

        public bool SetPass(int pass) { return true; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, float> s_floats = new Dictionary<string, float>();
        static readonly Dictionary<string, Vector4> s_vectors = new Dictionary<string, Vector4>();
        static readonly Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();
        static readonly Dictionary<string, Matrix4x4> s_matrices = new Dictionary<string, Matrix4x4>();
        static readonly List<string> s_keywords = new List<string>();
        static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();

        Shader() { }

        // Every shader name is known: the stand-in has no shader list to miss one in.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader) || !shader)
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }

        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = int.MaxValue;
        public int renderQueue { get { return 2000; } }

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_propertyIds.TryGetValue(name, out id)) s_propertyIds[name] = id = s_propertyIds.Count + 1;
            return id;
        }

        public static void EnableKeyword(string keyword) { if (!s_keywords.Contains(keyword)) s_keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }

        public static void SetGlobalFloat(string propertyName, float value) { s_floats[propertyName] = value; }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { s_vectors[propertyName] = vec; }
        public static void SetGlobalColor(string propertyName, Color color) { s_vectors[propertyName] = color; }
        public static void SetGlobalTexture(string propertyName, Texture tex) { s_textures[propertyName] = tex; }
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { s_matrices[propertyName] = mat; }
    }
}
