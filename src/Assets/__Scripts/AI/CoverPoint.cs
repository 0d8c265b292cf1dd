/*
 * Places a copy of a destruction prefab as a child at the cover point, on Awake when
 * enableInstanceOnAwake is set. EnableInstance creates it only when there is no instance yet and
 * destruction is a root object. DisableInstance asks every AIDestructionBehaviour below to destroy
 * its cover parts. Both mark the enclosing MeshCombine objects dirty after the change.
 */
using UnityEngine;

 public class CoverPoint : GizmoMonoBehaviour
{
    public const string COVER_POINT_NAME_PREFIX = "CoverPoint_";
    public AIDestructionBehaviour destruction;
    public GameObject instance;
    public bool enableInstanceOnAwake = true;

    public void EnableInstance()
    {
        if (null == instance && this.CheckPrefab())
        {
            object obj = Instantiate(destruction.gameObject);
            GameObject gameObject = obj as GameObject;
            gameObject.name = destruction.name;
            // The local transform is reset so the copy sits exactly on the cover point at unit
            // scale.
            gameObject.transform.parent = transform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            instance = gameObject;
            UpdateMeshCombine();
        }
    }

    public void DisableInstance()
    {
        if (null != instance)
        {
            // The reference is cleared first; the child objects are removed through
            // DestroyCoverParts below.
            instance = null;
            AIDestructionBehaviour[] componentsInChildren = gameObject.GetComponentsInChildren<AIDestructionBehaviour>();
            for (int index = 0; index < componentsInChildren.Length; ++index)
                componentsInChildren[index].DestroyCoverParts();
            UpdateMeshCombine();
        }
    }

    private void UpdateMeshCombine()
    {
        MeshCombine meshCombine = Util.FindComponentInParents<MeshCombine>(gameObject);
        if (!(meshCombine != null))
            return;
        meshCombine.MakeDirty();
        // Keeps searching upward from each combiner found and marks it dirty, until no further
        // MeshCombine is returned.
        for (meshCombine = Util.FindComponentInParents<MeshCombine>(meshCombine.gameObject); null != meshCombine; meshCombine = Util.FindComponentInParents<MeshCombine>(meshCombine.gameObject))
            meshCombine.MakeDirty();
    }

    public void CleanupDummy()
    {
        DesignDummy[] componentsInChildren = gameObject.GetComponentsInChildren<DesignDummy>();
        for (int index = 0; index < componentsInChildren.Length; ++index)
        {
            // Each dummy is cleaned up before its GameObject is destroyed.
            componentsInChildren[index].Cleanup();
            if (null != componentsInChildren[index].gameObject)
                LevelBuilderUtility.DestroySafe(componentsInChildren[index].gameObject);
        }
    }

    private bool CheckPrefab()
    {
        // A destruction with a parent is not treated as a prefab. The field is cleared, so later
        // EnableInstance calls also do nothing.
        if (null != destruction && null == destruction.transform.parent)
            return true;
        destruction = null;
        return false;
    }

    private void Awake()
    {
        if (!enableInstanceOnAwake)
            return;
        EnableInstance();
    }
}
