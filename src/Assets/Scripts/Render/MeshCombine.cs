using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bakes the static meshes under it into one mesh per material (child "Combined"), so that a level draws few meshes.
/// A destructible or cover that changes its pieces makes its combiner dirty; the combiner bakes again at the end
/// of the frame. The visual mode shows either the baked meshes or the separate objects.
/// </summary>
public partial class MeshCombine : MonoBehaviour
{
    private const string COMBINED_NAME = "Combined";

    private static readonly List<MeshCombine> _all = new List<MeshCombine>();
    private static bool _showSeparateObjects;

    public bool AllowToDestroyBakedObjects;

    private bool _dirty = true;
    private GameObject _combined;
    private readonly List<MeshRenderer> _bakedRenderers = new List<MeshRenderer>();

    public bool IsDirty
    {
        get { return _dirty; }
    }

    private void Awake()
    {
        _all.Add(this);
    }

    private void OnDestroy()
    {
        _all.Remove(this);
    }

    public void MakeDirty()
    {
        _dirty = true;
    }

    private void LateUpdate()
    {
        if (_dirty)
        {
            Combine();
        }
    }

    /// <summary>
    /// Waits until every combiner of the scene has baked.
    /// </summary>
    public static IEnumerator WaitForMeshCombine()
    {
        while (_all.Exists(c => c != null && c.isActiveAndEnabled && c._dirty))
        {
            yield return null;
        }
    }

    // The separate objects shown instead of the baked meshes (a debug view of the level), or not.
    private static void ShowSeparateObjects(bool separate)
    {
        _showSeparateObjects = separate;
        foreach (MeshCombine combine in _all)
        {
            if (combine != null)
            {
                combine.ApplyVisualMode();
            }
        }
    }

    private bool ShowsCombined
    {
        get { return !_showSeparateObjects; }
    }

    private void ApplyVisualMode()
    {
        if (_combined != null)
        {
            _combined.SetActive(ShowsCombined);
        }
        foreach (MeshRenderer r in _bakedRenderers)
        {
            if (r != null)
            {
                r.enabled = !ShowsCombined;
            }
        }
    }

    private void Combine()
    {
        _dirty = false;
        foreach (MeshRenderer r in _bakedRenderers)
        {
            if (r != null)
            {
                r.enabled = true;
            }
        }
        _bakedRenderers.Clear();
        if (_combined != null)
        {
            foreach (MeshFilter baked in _combined.GetComponentsInChildren<MeshFilter>())
            {
                Destroy(baked.sharedMesh);
            }
            _combined.transform.parent = null;
            Destroy(_combined);
            _combined = null;
        }

        Dictionary<Material, List<MeshFilter>> byMaterial = new Dictionary<Material, List<MeshFilter>>();
        List<Material> order = new List<Material>();
        foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
        {
            MeshRenderer r = filter.GetComponent<MeshRenderer>();
            if (r == null || !r.enabled || filter.sharedMesh == null || r.sharedMaterial == null)
            {
                continue;
            }
            List<MeshFilter> filters;
            if (!byMaterial.TryGetValue(r.sharedMaterial, out filters))
            {
                filters = new List<MeshFilter>();
                byMaterial[r.sharedMaterial] = filters;
                order.Add(r.sharedMaterial);
            }
            filters.Add(filter);
        }
        if (order.Count == 0)
        {
            return;
        }

        _combined = new GameObject(COMBINED_NAME);
        _combined.layer = gameObject.layer;
        _combined.transform.parent = transform;
        _combined.transform.localPosition = Vector3.zero;
        _combined.transform.localRotation = Quaternion.identity;
        _combined.transform.localScale = Vector3.one;
        Matrix4x4 toLocal = transform.worldToLocalMatrix;
        foreach (Material material in order)
        {
            GameObject part = new GameObject(material.name);
            part.layer = gameObject.layer;
            part.transform.parent = _combined.transform;
            part.transform.localPosition = Vector3.zero;
            part.transform.localRotation = Quaternion.identity;
            part.transform.localScale = Vector3.one;
            part.AddComponent<MeshFilter>().sharedMesh = Bake(byMaterial[material], toLocal);
            part.AddComponent<MeshRenderer>().sharedMaterial = material;
            foreach (MeshFilter filter in byMaterial[material])
            {
                MeshRenderer r = filter.GetComponent<MeshRenderer>();
                if (AllowToDestroyBakedObjects)
                {
                    Destroy(r);
                }
                else
                {
                    _bakedRenderers.Add(r);
                }
            }
        }
        ApplyVisualMode();
    }

    private static Mesh Bake(List<MeshFilter> filters, Matrix4x4 toLocal)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        foreach (MeshFilter filter in filters)
        {
            Mesh mesh = filter.sharedMesh;
            Matrix4x4 matrix = toLocal * filter.transform.localToWorldMatrix;
            int offset = vertices.Count;
            Vector3[] meshVertices = mesh.vertices;
            Vector2[] meshUv = mesh.uv;
            for (int i = 0; i < meshVertices.Length; i++)
            {
                vertices.Add(matrix.MultiplyPoint3x4(meshVertices[i]));
                uv.Add(i < meshUv.Length ? meshUv[i] : Vector2.zero);
            }
            foreach (int index in mesh.triangles)
            {
                triangles.Add(index + offset);
            }
        }
        Mesh combined = new Mesh();
        combined.vertices = vertices.ToArray();
        combined.uv = uv.ToArray();
        combined.triangles = triangles.ToArray();
        combined.RecalculateNormals();
        combined.RecalculateBounds();
        return combined;
    }
}
