using System;
using System.Collections.Generic;
using UnityEngine;

public interface IDummiesStorage
{
    void ClearEmpties();
    bool TryRemoveGameplayRef(GameObject dummy);
    bool TryAddGameplayRef(GameObject dummy);
    void AddRangeToList(List<GameObject> targetList);
    bool Contains(MonoBehaviour dummy);
    Type GetDummiesType();
}
