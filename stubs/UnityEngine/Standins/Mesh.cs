// Part of the engine stand-in for Unity, written from the game's callers: a mesh keeps its vertex data and
// triangles; the arrays go in and out as copies, as in Unity, and bounds and normals are computed for real.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector3[] m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Vector2[] m_uv = new Vector2[0];
        Vector2[] m_uv2 = new Vector2[0];
        Color[] m_colors = new Color[0];
        BoneWeight[] m_boneWeights = new BoneWeight[0];
        Matrix4x4[] m_bindposes = new Matrix4x4[0];
        int[][] m_subMeshes = { new int[0] };

        public Mesh() { name = ""; }

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        public Vector3[] vertices
        {
            get { return Copy(m_vertices); }
            set
            {
                m_vertices = Copy(value);
                RecalculateBounds();
            }
        }

        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Vector2[] uv1 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }

        public int vertexCount { get { return m_vertices.Length; } }

        public Bounds bounds { get; set; }

        public bool isReadable { get; private set; } = true;

        public int subMeshCount { get { return m_subMeshes.Length; } }

        public int[] triangles
        {
            get
            {
                int count = 0;
                foreach (int[] s in m_subMeshes) count += s.Length;
                int[] all = new int[count];
                int offset = 0;
                foreach (int[] s in m_subMeshes)
                {
                    s.CopyTo(all, offset);
                    offset += s.Length;
                }
                return all;
            }
            set { m_subMeshes = new[] { Copy(value) }; }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_subMeshes.Length) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return Copy(m_subMeshes[submesh]);
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_tangents = new Vector4[0];
            m_uv = new Vector2[0];
            m_uv2 = new Vector2[0];
            m_colors = new Color[0];
            m_boneWeights = new BoneWeight[0];
            m_subMeshes = new[] { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Area-weighted face normals summed at each vertex.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_vertices.Length];
            foreach (int[] tris in m_subMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = m_vertices[tris[i]], b = m_vertices[tris[i + 1]], c = m_vertices[tris[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[tris[i]] += face;
                    n[tris[i + 1]] += face;
                    n[tris[i + 2]] += face;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }

        public void Optimize() { }

        public void UploadMeshData(bool markNoLogerReadable) { if (markNoLogerReadable) isReadable = false; }

        internal void CopyFrom(Mesh source)
        {
            m_vertices = source.m_vertices;
            m_normals = source.m_normals;
            m_tangents = source.m_tangents;
            m_uv = source.m_uv;
            m_uv2 = source.m_uv2;
            m_colors = source.m_colors;
            m_boneWeights = new BoneWeight[0];
            m_bindposes = new Matrix4x4[0];
            m_subMeshes = source.m_subMeshes;
            bounds = source.bounds;
        }
    }

    public struct BoneWeight
    {
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }
}
