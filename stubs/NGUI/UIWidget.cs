// Part of the stand-in for NGUI 2.x, written from the game's callers: the base of labels, sprites and textures.
// As in NGUI 2.x, a widget's size is its transform's local scale; its alpha is multiplied by its panel's.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Material mMat;
    [SerializeField] protected Texture mTex;
    protected bool mChanged = true;
    Transform mTrans;

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public float finalAlpha { get { UIPanel p = panel; return p != null ? mColor.a * p.alpha : mColor.a; } }
    public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
    public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
    public virtual Material material { get { return mMat; } set { if (mMat != value) { mMat = value; mChanged = true; } } }
    public virtual Texture mainTexture { get { return mTex; } set { if (mTex != value) { mTex = value; mChanged = true; } } }
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    public void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect() { }
}
