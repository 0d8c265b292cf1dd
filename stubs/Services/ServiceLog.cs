// Part of the stand-ins for the outside services (analytics, ads, support, notifications, device tools), written from
// the game's callers: what the game asked of them, in order; each entry is also printed to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ServiceLog
{
    static readonly List<string> s_entries = new List<string>();

    public static IList<string> Entries { get { return s_entries; } }

    public static void Add(string service, string what)
    {
        s_entries.Add(service + ": " + what);
        Debug.Log("[" + service + "] " + what);
    }

    public static void Clear() { s_entries.Clear(); }

    // "{k=v, k=v}" in the dictionary's order, or "" for none.
    public static string Format<T>(IEnumerable<KeyValuePair<string, T>> data)
    {
        if (data == null) return "";
        StringBuilder sb = new StringBuilder("{");
        foreach (KeyValuePair<string, T> pair in data)
        {
            if (sb.Length > 1) sb.Append(", ");
            sb.Append(pair.Key).Append('=').Append(pair.Value);
        }
        return sb.Append('}').ToString();
    }
}
