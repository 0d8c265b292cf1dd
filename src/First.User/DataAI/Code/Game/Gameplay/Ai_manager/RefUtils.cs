/*
 * Adds or removes the component that owns a given dummy GameObject to or from a list. The owner is
 * found with TreeUtils.GetComponentInParent. The reflection overloads handle lists whose element
 * type is known only at runtime by calling the list's own Contains, Add and Remove. The generic
 * overloads do the same on List<T>. Each returns true only when the list actually changed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using UnityEngine;

public class RefUtils
{
    /// <summary>
    /// Returns false when the dummy is missing, no owner of the given type is found, the list is
    /// null, or the owner is not in the list.
    /// </summary>
    public static bool TryRemoveGameplayRef(Type type, GameObject dummy, object list)
    {
        if (!dummy)
        {
            return false;
        }

        var parentDummy = TreeUtils.GetComponentInParent(type, dummy);
        if (parentDummy && list != null)
        {
            var methodContains = list.GetType().GetMethod("Contains");
            if ((bool)methodContains.Invoke(list, new object[] { parentDummy }))
            {
                var methodRemove = list.GetType().GetMethod("Remove");
                methodRemove.Invoke(list, new object[] { parentDummy });
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Add happens only if Contains reports the owner absent, so repeated calls never create
    /// duplicates.
    /// </summary>
    public static bool TryAddGameplayRef(Type type, GameObject dummy, object list)
    {
        if (!dummy)
        {
            return false;
        }

        var parentDummy = TreeUtils.GetComponentInParent(type, dummy);
        if (parentDummy && list != null)
        {           
            var methodContains = list.GetType().GetMethod("Contains");
            if (!(bool)methodContains.Invoke(list, new object[] { parentDummy }))
            {
                var methodAdd = list.GetType().GetMethod("Add");
                methodAdd.Invoke(list, new object[] { parentDummy });
                return true;
            }
        }
        return false;
    }

    public static bool TryRemoveGameplayRef<T>(GameObject dummy, List<T> list) where T : MonoBehaviour
    {
        if (!dummy)
        {
            return false;
        }

        var parentDummy = TreeUtils.GetComponentInParent<T>(dummy);
        if (parentDummy && list != null && list.Contains(parentDummy))
        {
            list.Remove(parentDummy);
            return true;
        }
        return false;
    }

    public static bool TryAddGameplayRef<T>(GameObject dummy, List<T> list) where T : MonoBehaviour
    {
        if (!dummy)
        {
            return false;
        }

        var parentDummy = TreeUtils.GetComponentInParent<T>(dummy);
        if (parentDummy && list != null && !list.Contains(parentDummy))
        {
            list.Add(parentDummy);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works on any object that exposes a parameterless GetEnumerator. Each element is cast to
    /// MonoBehaviour, and null or destroyed elements are skipped through Unity's bool conversion.
    /// </summary>
    public static List<GameObject> GetGameObjectsFromList(object list)
    {
        var result = new List<GameObject>();
        var method = list.GetType().GetMethod("GetEnumerator");
        var iEnum = (IEnumerator)method.Invoke(list, new object[] { });
        while (iEnum.MoveNext())
        {
            if ((MonoBehaviour)iEnum.Current && ((MonoBehaviour)iEnum.Current).gameObject != null)
            {
                result.Add(((MonoBehaviour)iEnum.Current).gameObject);
            }
        }
        return result;
    }
}
