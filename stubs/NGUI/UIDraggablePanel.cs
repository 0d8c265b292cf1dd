// Part of the stand-in for NGUI 2.x, written from the game's callers: a clipped panel whose contents scroll. Moving the
// contents moves the panel's transform and shifts its clip rectangle back, so that the visible area stays in place.
// There is no dragging (the host only taps), so there is no momentum or spring.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public delegate void OnDragFinished();

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public float momentumAmount = 35f;
    public Vector3 scale = Vector3.one;
    public bool disableDragIfFits;
    public OnDragFinished onDragFinished;

    Vector3 mMomentum = Vector3.zero;

    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // The bounds of the contents in the panel's space.
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p == null) return;
        Vector4 cr = p.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        p.clipRange = cr;
    }

    // Scrolls the contents back to their start: their top left corner at the top left of the visible area.
    public void ResetPosition()
    {
        mMomentum = Vector3.zero;
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f) return;
        Vector2 min, max;
        p.GetArea(out min, out max);
        Vector3 offset = new Vector3(scale.x != 0f ? min.x - b.min.x : 0f, scale.y != 0f ? max.y - b.max.y : 0f, 0f);
        if (offset != Vector3.zero) MoveRelative(offset);
    }

    public void DisableSpring() { }
}
