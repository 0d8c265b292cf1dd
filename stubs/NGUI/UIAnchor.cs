// Part of the stand-in for NGUI 2.x, written from the game's callers: keeps its object at a side or corner of the screen
// (plus relativeOffset, in fractions of the screen), in the space of the UIRoot above it.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;

    void Update()
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (root == null) return;
        float h = root.activeHeight;
        float w = h * Screen.width / Mathf.Max(1f, Screen.height);
        float fx = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f : side == Side.TopRight || side == Side.Right || side == Side.BottomRight ? 1f : 0.5f;
        float fy = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
        Vector3 current = root.transform.InverseTransformPoint(transform.position);
        Vector3 wanted = new Vector3((fx - 0.5f + relativeOffset.x) * w, (fy - 0.5f + relativeOffset.y) * h, current.z);
        if (current != wanted) transform.position = root.transform.TransformPoint(wanted);
    }
}
