// Part of the stand-in for NGUI 2.x, written from the game's callers: a panel groups the widgets under it; it keeps its
// clipping rectangle (center x, y and size z, w in its local space) and an alpha that multiplies its widgets' alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);
    [SerializeField] float mAlpha = 1f;

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public void Refresh()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged();
    }

    // The visible area in the panel's space: the clip rectangle less the soft edges, or the whole screen without clipping.
    internal void GetArea(out Vector2 min, out Vector2 max)
    {
        if (mClipping == UIDrawCall.Clipping.None)
        {
            UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
            float h = root != null ? root.activeHeight : Screen.height;
            float w = h * Screen.width / Mathf.Max(1f, Screen.height);
            min = new Vector2(-w * 0.5f, -h * 0.5f);
            max = -min;
            return;
        }
        Vector2 half = new Vector2(mClipRange.z * 0.5f, mClipRange.w * 0.5f);
        min = new Vector2(mClipRange.x - half.x, mClipRange.y - half.y);
        max = new Vector2(mClipRange.x + half.x, mClipRange.y + half.y);
        if (mClipping == UIDrawCall.Clipping.SoftClip)
        {
            min += mClipSoftness;
            max -= mClipSoftness;
        }
    }

    // How far a rectangle (min, max in the panel's space) must move to lie within the visible area.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector2 areaMin, areaMax;
        GetArea(out areaMin, out areaMax);
        return new Vector3(NGUIMath.ConstrainAxis(min.x, max.x, areaMin.x, areaMax.x), NGUIMath.ConstrainAxis(min.y, max.y, areaMin.y, areaMax.y), 0f);
    }
}
