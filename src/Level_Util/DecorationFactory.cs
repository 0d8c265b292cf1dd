/*
 * Instantiates a construction's mesh prefab from its asset path and strips the LOD setup from the
 * copy. Returns null when the path is empty or nothing loads.
 */
using UnityEngine;

public class DecorationFactory
{
    public static GameObject Instantiate(Construction construction)
    {
        var assetName = construction.MeshAssetName;
        GameObject original = null;
        if (!string.IsNullOrEmpty(assetName))
        {
            original = Resources.LoadAssetAtPath(assetName, typeof(GameObject)) as GameObject;
        }

        if (original != null)
        {
            GameObject sourceObject = (GameObject)Object.Instantiate(original);
            RemoveLODGroup(sourceObject);
            return sourceObject;
        }
        else
        {
            return null;
        }
    }

    private static void RemoveLODGroup(GameObject sourceObject)
    {
        if (sourceObject.GetComponent<LODGroup>() != null)
        {
            LevelBuilderUtility.DestroySafe(sourceObject.GetComponent<LODGroup>());
        }

        // Keeps the LOD0 branch, with LOD0 removed from its name, and hands other LOD-named
        // objects to DestroySafe without visiting their children. For example, Rock_LOD0 becomes
        // Rock_ and Rock_LOD1 is destroyed.
        if (sourceObject.name.Contains("LOD0"))
        {
            sourceObject.name = sourceObject.name.Replace("LOD0", string.Empty);
        }
        else if (sourceObject.name.Contains("LOD"))
        {
            LevelBuilderUtility.DestroySafe(sourceObject);
            return;
        }

        for (var i = 0; i < sourceObject.transform.childCount; i++)
        {
            RemoveLODGroup(sourceObject.transform.GetChild(i).gameObject);
        }
    }
}
