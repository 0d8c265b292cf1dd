// Part of the stand-in for NGUI 2.x, written from the game's callers: the bounds of widgets, from their pivots, sizes and
// transforms.
using UnityEngine;

public static class NGUIMath
{
    // Where a widget's pivot lies in its unit rectangle: x from 0 (left) to -1 (right), y from 0 (top) to 1 (bottom).
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = -0.5f;
        else if (pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.BottomRight) v.x = -1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight) v.y = 1f;
        return v;
    }

    // The bounds of the active widgets under t, in t's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform t) { return CalculateRelativeWidgetBounds(t, t); }

    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        bool found = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            float x0 = offset.x * size.x, y1 = offset.y * size.y;
            Transform wt = w.cachedTransform;
            foreach (Vector3 corner in new[] { new Vector3(x0, y1 - size.y, 0f), new Vector3(x0, y1, 0f), new Vector3(x0 + size.x, y1, 0f), new Vector3(x0 + size.x, y1 - size.y, 0f) })
            {
                Vector3 p = root.InverseTransformPoint(wt.TransformPoint(corner));
                if (found) b.Encapsulate(p);
                else
                {
                    b = new Bounds(p, Vector3.zero);
                    found = true;
                }
            }
        }
        return b;
    }

    // The move along one axis that brings [min, max] within [areaMin, areaMax]; a larger span is made to cover the area.
    internal static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin)
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
            return 0f;
        }
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }
}
