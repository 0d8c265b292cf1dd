/*
 * Static helpers for a Unity node tree: they read per-type static strings through reflection,
 * create and find components in the GameObject hierarchy, and walk ITreeNode graphs depth first.
 * Traverse first clears the traversed flag on every node reachable through child edges, then
 * recurses from the root and calls the supplied callbacks. The flag set on each visited node keeps
 * a node that several edges share, or that sits on a cycle, from being processed twice. Any
 * callback that is null is skipped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


public class TreeUtils
{
    public static string GetElementName(Type itemType)
    {
        return GetElementString(itemType, "GetName");
    }

    public static string GetElementIcon(Type itemType)
    {
        return GetElementString(itemType, "GetIcon");
    }

    /// <summary>
    /// Looks up a public static method with this name on the type and invokes it with no instance
    /// and no arguments. Returns null when the type has no such method. The result is cast to
    /// string, so a method that returns another type throws InvalidCastException.
    /// </summary>
    public static string GetElementString(Type itemType, string methodName)
    {
        MethodInfo method = itemType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
        if (method != null)
        {
            return (string)method.Invoke(null, null);
        }
        return null;
    }

    //-------------------------------------------------------------------------------------------------------
    public static T AddGameObjectWithComponent<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        // Setting transform.parent keeps the world position, which is the origin for a new object.
        // Zeroing localPosition afterwards moves the object onto the parent's origin. A null
        // parent leaves it at the scene root.
        GameObject go = new GameObject();
        if (parent)
            go.transform.parent = parent.transform;

        go.transform.localPosition = Vector3.zero;
        go.name = name;

        return go.AddComponent<T>();
    }

    public static List<T> GetChildComponents<T>(GameObject parent) where T : class
    {
        List<T> res = new List<T>();

        // Only direct children are examined, not deeper descendants. GetComponent(Type) combined
        // with `as T` lets T be an interface, and children without a match are skipped.
        for(int i = 0; i < parent.transform.childCount; ++i)
        {
            T comp = parent.transform.GetChild(i).gameObject.GetComponent(typeof(T)) as T;
            if (comp != null)
                res.Add(comp);
        }
        return res;
    }

    public static T GetComponentInParent<T>(GameObject gameObject) where T : Component 
    {
        // Checks the object itself, then walks up through its parents and returns the nearest
        // match, or null. `if (res)` uses Unity's bool conversion, so a destroyed component counts
        // as missing.
        T res = gameObject.GetComponent<T>();
        if (res == null)
        {
            Transform curr = gameObject.transform.parent;
            while (curr != null)
            {
                res = curr.GetComponent<T>();
                if (res)
                    break;

                curr = curr.transform.parent;
            }
        }
        return res;
    }

    /// <summary>
    /// Same walk as the generic version, for a component type known only at runtime.
    /// </summary>
    public static Component GetComponentInParent(Type type, GameObject gameObject)
    {
        Component res = gameObject.GetComponent(type);
        if (res == null)
        {
            Transform curr = gameObject.transform.parent;
            while (curr != null)
            {
                res = curr.GetComponent(type);
                if (res)
                    break;

                curr = curr.transform.parent;
            }
        }
        return res;
    }

    public static T ConvertToComponent<T>(object obj) where T : class
    {
        // A GameObject is searched directly. Any other object kind goes to the MonoBehaviour
        // branch, where the cast yields null for non-MonoBehaviours.
        if (obj == null)
            return null;
        else if (obj.GetType() == typeof(GameObject))
            return (obj as GameObject).GetComponent(typeof(T)) as T;
        else
            return (obj as MonoBehaviour).gameObject.GetComponent(typeof(T)) as T;
    }

    //Universal traverse tree iterator:

    static public void Traverse(ITreeNode gnode,
                                       Action<ITreeNode>   gnodeFunc,
                                       Action<IActionNode>   anodeFunc,
                                       Action<ITreeEdge>      edgeFunc,
                                       Action<IActionCondition> conditionFunc,
                                       bool onlyActive)
    {
        // Flags persist from earlier walks, so without this reset, nodes visited in a previous
        // traversal would be skipped.
        ResetTraversed(gnode, new HashSet<ITreeNode>());
        TraverseIteration(gnode, gnodeFunc, anodeFunc, edgeFunc, conditionFunc, onlyActive, true);
    }

    private static void ResetTraversed(ITreeNode gnode, HashSet<ITreeNode> visited)
    {
        // HashSet.Add returns false for a node already seen, which ends recursion on cycles. Every
        // reachable node is reset, including inactive ones.
        if (gnode == null || !visited.Add(gnode))
            return;

        gnode.SetTraversed(false);

        for (int i = 0; i < gnode.GetChildEdges().Count; ++i)
        {
            ITreeEdge edge = gnode.GetChildEdges()[i];
            if (edge != null)
                ResetTraversed(edge.GetTargetNode(), visited);
        }
    }

    static void TraverseIteration(ITreeNode gnode,
                                         Action<ITreeNode>   gnodeFunc,
                                         Action<IActionNode>   anodeFunc,
                                         Action<ITreeEdge>      edgeFunc,
                                         Action<IActionCondition> conditionFunc,
                                         bool onlyActive,
                                         bool onlyNotTraverced)
    {
        // Stops at null nodes, at already-traversed nodes, and at inactive nodes when onlyActive
        // is set; the subtree of an inactive node is skipped too. Example: A has edges [B, C] and
        // B has an edge to C. C is visited through B, and A's own edge to C then returns here.
        if (gnode == null || (onlyActive && !gnode.IsActive()) || (onlyNotTraverced && gnode.WasTraversed()))
            return;

        // The node is marked before its callbacks and children run, so a cycle leading back to it
        // stops at the check above.
        gnode.SetTraversed(true);

        if (gnodeFunc != null && gnode != null)
            gnodeFunc(gnode);

        if (anodeFunc != null && gnode != null && gnode.GetActionNode() != null)
            anodeFunc(gnode.GetActionNode());

        // For each edge, edgeFunc and conditionFunc fire before recursing, so they run even when
        // the target is later skipped as inactive or already traversed. Null edges and null
        // targets only log a warning.
        for (int i = 0; i < gnode.GetChildEdges().Count; ++i)
        {
            ITreeEdge edge = gnode.GetChildEdges()[i];

            if (edgeFunc != null && edge != null)
                edgeFunc(edge);

            //unique for condition function only!:
            if (conditionFunc != null && edge != null && edge.GetTargetNodeCondition() != null)
                conditionFunc(edge.GetTargetNodeCondition());
            if(edge != null)
            {
                if (edge.GetTargetNode() == null)
                    Debug.LogWarning (edge + "'s TargetNode==null");
                else
                    TraverseIteration(edge.GetTargetNode(), gnodeFunc, anodeFunc, edgeFunc, conditionFunc, onlyActive, onlyNotTraverced);
            }
            else
            {
                Debug.LogWarning ("edge==null");
            }
        }
    }

}
