using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI factory's pool kept across missions: parked enemies that any later mission may take again.
/// </summary>
public class GlobalFreeList : SingletonSpawningMonoBehaviour<GlobalFreeList>
{
    private readonly List<AIBehaviour> _freeList = new List<AIBehaviour>();

    public static List<AIBehaviour> GetList()
    {
        List<AIBehaviour> list = Get()._freeList;
        list.RemoveAll(beh => beh == null);
        return list;
    }
}
