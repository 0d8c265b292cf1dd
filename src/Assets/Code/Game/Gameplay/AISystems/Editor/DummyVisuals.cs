/*
 * Lays out editor visual markers on a grid of local X/Z slots so they do not overlap. Gameplay
 * refs are matched to a visual entry that sets their colour, label, side and starting row. Each
 * ref then takes the first free slot in that entry's rows. Gameplay nodes are placed separately:
 * either spread evenly along Z, or appended along X on a back row. All spacing comes from the four
 * public static fields, so changing one moves every marker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;

public class DummyVisuals
{
    public static float DISTANCE_BETWEEN_POINTS = 1.5f;
    public static float NEW_NODE_OFFSET = 14.25f;
    public static int POINTS_IN_HALF_ROW = 10;
    public static int MAX_POINTS = 1000;

    /// <summary>
    /// Appearance and placement rule for one kind of ref. zOffset is a starting row index, and left
    /// mirrors the X coordinate to the negative side.
    /// </summary>
    private class DummyVisualization
    {
        public string type;
        public string nameContains;
        public Color color;
        public string text;
        public bool left;
        public int zOffset;

        /// <summary>
        /// Row = zOffset + slot / POINTS_IN_HALF_ROW (integer division), so each block of 10 slots
        /// moves one row back. Example: zOffset 1, slot 13 gives 14.25 - (1 + 1) * 1.5 = 11.25.
        /// </summary>
        public float GetZOffset(int xOffset)
            => NEW_NODE_OFFSET - (zOffset + xOffset / POINTS_IN_HALF_ROW) * DISTANCE_BETWEEN_POINTS;

        /// <summary>
        /// Column = slot % 10, stepping 1.5 inward from the edge. Example: slot 3 on the left side
        /// gives -(14.25 - 3 * 1.5) = -9.75.
        /// </summary>
        public float GetXOffset(int xOffset)
            => (NEW_NODE_OFFSET - (xOffset % POINTS_IN_HALF_ROW * DISTANCE_BETWEEN_POINTS)) * (left ? -1 : 1);
    }

    private List<DummyVisualization> dummyVisuals;

    public DummyVisuals()
    {
        dummyVisuals = new List<DummyVisualization>();
        dummyVisuals.Add(new DummyVisualization { type = "DefaultVisual", color = Color.magenta, text = "?", zOffset = -1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "AIHumanFirePoint_Base", nameContains = "Ally", color = Color.blue, text = "A" });
        dummyVisuals.Add(new DummyVisualization { type = "AIHumanFirePoint_Base", color = Color.red, text = "FP", zOffset = 1 });
        dummyVisuals.Add(new DummyVisualization { type = "AIDestructionSpawner", color = (Color.red + 2 * Color.yellow) / 3, text = "DS", zOffset = 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "AITankSpawner", color = (Color.green + 2 * Color.yellow) / 3, text = "TS", zOffset = 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "AIHumanSpawner", color = Color.yellow, text = "S", zOffset = 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "AIGroupAirPlaneSpawner", color = (Color.blue + Color.white) / 2, text = "AS", zOffset = 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "AIHumanEscapePoint", color = Color.cyan, text = "E", zOffset = 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "VantagePoint", color = Color.green, text = "V", left = true });
        // (int)(14.25 * 2 / 1.5) = 19, so patrol rows start at z = 14.25 - 19 * 1.5 = -14.25, the
        // far edge. External uses 18, one row nearer.
        dummyVisuals.Add(new DummyVisualization { type = "AIHumanPatrolPoint", color = Color.cyan, text = "P", zOffset = (int)(NEW_NODE_OFFSET * 2 / DISTANCE_BETWEEN_POINTS), left = true });
        dummyVisuals.Add(new DummyVisualization { type = "External", color = Color.white, text = "E", zOffset = (int)(NEW_NODE_OFFSET * 2 / DISTANCE_BETWEEN_POINTS) - 1, left = true });
        dummyVisuals.Add(new DummyVisualization { type = "CoverPoint", color = Color.gray, text = "CP", left = true });
    }

    /// <summary>
    /// Returns the first entry in list order that matches, so the Ally-filtered fire point entry
    /// must stay ahead of the general fire point entry. Because &amp;&amp; binds tighter than ||,
    /// an entry matches in one of two ways. Either the ref has a dummy carrying a component of the
    /// named type and passing the optional name filter, or the ref has no dummy, has a named
    /// external variable, and the entry is "External". With no match, entry 0 is used.
    /// </summary>
    DummyVisualization GetVisual(GameplayRef gRef)
    {
        var assembly = typeof(GameplayRef).Assembly;

        var viz = dummyVisuals.Find(v => gRef.Dummy &&
            assembly.GetType(v.type) != null &&
            gRef.Dummy.GetComponent(assembly.GetType(v.type)) &&
            (string.IsNullOrEmpty(v.nameContains) || gRef.Dummy.name.Contains(v.nameContains)) ||
            gRef.Dummy == null &&
            !string.IsNullOrEmpty(gRef.externalVariable.name) &&
            v.type == "External");

        if (viz == null)
        {
            viz = dummyVisuals[0];
        }

        return viz;
    }

    /// <summary>
    /// Scans slots 0 to MAX_POINTS - 1 and takes the first one where no ref sits at exactly that X
    /// and Z, or where the ref sitting there is newPoint itself. The comparison is exact float
    /// equality through object.Equals. If all slots are taken, slotNumber stays 0. The final
    /// assignment also sets local Y to 0.
    /// </summary>
    public void OrderGameplayRef(GameplayRef newPoint, List<GameplayRef> allRefs)
    {
        var viz = GetVisual(newPoint);
        newPoint.TuneVisuals(viz.color, viz.text);

        var slotNumber = 0;
        for (int i = 0; i < MAX_POINTS; i++)
        {
            GameplayRef otherPoint = allRefs.Find(
                d => Equals(d.transform.localPosition.x, viz.GetXOffset(i)) &&
                     Equals(d.transform.localPosition.z, viz.GetZOffset(i)));

            if (otherPoint == null || otherPoint == newPoint)
            {
                slotNumber = i;
                break;
            }
        }

        newPoint.transform.localPosition = Vector3.right * viz.GetXOffset(slotNumber) + Vector3.forward * viz.GetZOffset(slotNumber);
    }

    static float GetNodeXOffset(int xOffset)
        => NEW_NODE_OFFSET - (DISTANCE_BETWEEN_POINTS * xOffset);

    /// <summary>
    /// Sorting by name fixes the placement order. Refs not yet placed still count as occupying
    /// their current positions while earlier refs are being placed.
    /// </summary>
    public void OrderGameplayRefs(List<GameplayRef> refs)
    {
        refs.Sort((b1, b2) => string.Compare(b1.name, b2.name));

        foreach (var gRef in refs)
        {
            OrderGameplayRef(gRef, refs);
        }
    }

    /// <summary>
    /// Works on a copy, so the caller's list is not modified. Node k of n is placed at z = 14.25 -
    /// 28.5 * (k + 1) / (n + 1), which spreads the nodes strictly between the two edges. With 3
    /// nodes, z is 7.125, 0 and -7.125, and the middle node is pushed to x = -7.125. In every other
    /// case X is reset to 0.
    /// </summary>
    public static void OrderNodes(List<IActionNode> actionNodes)
    {
        var nodes = new List<IActionNode>(actionNodes);

        //some strange stuff when copy gpl from another ite happen, so
        nodes.RemoveAll(x => x == null || x.ConvertToComponent<GameplayNode>() == null);

        var gameplayNodes = nodes.ConvertAll(x => x.ConvertToComponent<GameplayNode>());

        var slotNumber = 0;
        foreach (GameplayNode node in gameplayNodes)
        {
            node.transform.localPosition =
                Vector3.forward * (NEW_NODE_OFFSET - NEW_NODE_OFFSET * 2 * (slotNumber + 1) / (gameplayNodes.Count + 1)) +
                Vector3.left * ((gameplayNodes.Count == 3 && slotNumber % 2 != 0) ? NEW_NODE_OFFSET / 2 : 0);
            slotNumber++;
        }
    }

    /// <summary>
    /// Gives go the first X slot (14.25 - 1.5 * i) that no existing node uses, at z = -14.25. For
    /// example, if slots 0 and 1 are used, go lands at x = 11.25. If every slot is used, slot 0 is
    /// reused.
    /// </summary>
    public static void OrderNode(GameObject go, List<IActionNode> actionNodes)
    {
        var nodes = new List<IActionNode>(actionNodes);

        //some strange stuff when copy gpl from another ite happen, so
        nodes.RemoveAll(x => x == null || x.ConvertToComponent<GameplayNode>() == null);

        var gameplayNodes = nodes.ConvertAll(x => x.ConvertToComponent<GameplayNode>());

        int slotNumber = 0;

        for (int i = 0; i < MAX_POINTS; i++)
        {
            if (gameplayNodes.Find(n => Equals(n.transform.localPosition.x, GetNodeXOffset(i))) == null)
            {
                slotNumber = i;
                break;
            }
        }

        go.transform.localPosition = Vector3.right * GetNodeXOffset(slotNumber) - Vector3.forward * NEW_NODE_OFFSET;
    }
}
