// Part of the engine stand-in for Unity, written from the game's callers: renderers keep their materials and draw
// nothing; reading .material(s) or MeshFilter.mesh makes the component's own copy the first time, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        [NonSerialized] List<Material> m_ownCopies = new List<Material>();

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapTilingOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public bool useLightProbes { get; set; }
        public Transform lightProbeAnchor { get; set; }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0) m_materials = new Material[1];
                m_materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get { return m_materials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_materials.Length; i++) OwnCopy(i);
                return (Material[])m_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material OwnCopy(int slot)
        {
            Material shared = m_materials[slot];
            if (shared == null || m_ownCopies.Contains(shared)) return shared;
            Material copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_ownCopies.Add(copy);
            m_materials[slot] = copy;
            return copy;
        }

        internal virtual Mesh boundsMesh { get { return null; } }

        // The mesh's local box carried to world space by the transform.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = boundsMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh boundsMesh
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_bones = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])m_bones.Clone(); }
            set { m_bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }

        internal override Mesh boundsMesh { get { return sharedMesh; } }

        // Without skinning, the posed mesh is the shared mesh as it is.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || sharedMesh == null) return;
            mesh.CopyFrom(sharedMesh);
        }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] Mesh m_ownCopy;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                Mesh shared = sharedMesh;
                if (shared == null || shared == m_ownCopy) return shared;
                m_ownCopy = Instantiate(shared);
                m_ownCopy.name = shared.name + " Instance";
                sharedMesh = m_ownCopy;
                return m_ownCopy;
            }
            set { sharedMesh = value; }
        }
    }

    public class LODGroup : Component { }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
}
