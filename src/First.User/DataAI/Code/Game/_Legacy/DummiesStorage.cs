/*
 * Typed list of dummies behind the IDummiesStorage interface. Adding and removing go through
 * RefUtils, so a dummy is stored as its owning T component and never twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DummiesStorage<T> : IDummiesStorage where T : MonoBehaviour
{
    public List<T> dummies = new List<T>();

    /// <summary>
    /// A null list is replaced by an empty one, so later calls never see null.
    /// </summary>
    public DummiesStorage(List<T> dummies)
    {
        this.dummies = dummies ?? new List<T>();
    }

    public void ClearEmpties()
        => dummies.RemoveAll(s => s == null);

    public bool TryRemoveGameplayRef(GameObject dummy)
        => RefUtils.TryRemoveGameplayRef(dummy, dummies);

    public bool TryAddGameplayRef(GameObject dummy)
        => RefUtils.TryAddGameplayRef(dummy, dummies);

    /// <summary>
    /// Destroyed entries are removed first, so x.gameObject is read only from live components.
    /// </summary>
    public void AddRangeToList(List<GameObject> targetList)
    {
        ClearEmpties();
        targetList.AddRange(dummies.ConvertAll(x => x.gameObject));
    }

    public bool Contains(MonoBehaviour dummy)
        => dummies.Contains(dummy as T);

    public Type GetDummiesType() => typeof(T);
}
