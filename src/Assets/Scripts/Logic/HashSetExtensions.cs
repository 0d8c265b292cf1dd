using System.Collections.Generic;

/// <summary>
/// Adds a list's items to a set (the packs that weapons, regions and events depend on).
/// </summary>
public static class HashSetExtensions
{
    public static void AddListToHashSet<T>(this HashSet<T> set, IList<T> list)
    {
        if (list == null)
        {
            return;
        }

        foreach (T item in list)
        {
            set.Add(item);
        }
    }
}
