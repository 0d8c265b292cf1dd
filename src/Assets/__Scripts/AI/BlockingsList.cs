/*
 * Collects the Blocking components under this GameObject, and can return them sorted by name.
 * OrderBlockings, SelectBlocking and Create have empty or null-returning bodies.
 */
using System;
using UnityEngine;

public class BlockingsList : MonoBehaviour
{
    public static float DISTANCE_BETWEEN_BLOCKINGS = 30f;
    public static string BLOCKINGS_LIST_GAMEOBJECT_NAME = "LevelBlockings";
    public bool showAllBlockings;
    public bool showOnlyBlockingsGizmos;

    public Blocking[] Blockings
    {
        get
        {
            // Each read searches the hierarchy again, returning a new array of active components
            // only.
            return gameObject.GetComponentsInChildren<Blocking>();
        }
    }

    public Blocking[] OrderedBlockings
    {
        get
        {
            Blocking[] blockings = Blockings;
            // The string comparison is text-based, so "B10" sorts before "B2".
            Array.Sort(blockings, (b1, b2) => string.Compare(b1.name, b2.name));
            return blockings;
        }
    }

    public void OrderBlockings()
    {
    }

    public void SelectBlocking(Blocking activeBlocking)
    {
    }

    public static BlockingsList Create()
    {
        return null;
    }
}
