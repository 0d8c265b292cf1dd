// Part of the stand-in for NGUI 2.x, written from the game's callers: a widget showing one texture through a material
// (its own, or one made from its shader).
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Shader mShader;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    Material mDynamicMat;

    public Shader shader { get { return mShader; } set { if (mShader != value) { mShader = value; mDynamicMat = null; mChanged = true; } } }
    public Rect uvRect { get { return mRect; } set { mRect = value; mChanged = true; } }

    public override Material material
    {
        get
        {
            if (mMat != null) return mMat;
            if (mDynamicMat == null && mShader != null) mDynamicMat = new Material(mShader);
            return mDynamicMat;
        }
    }

    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex == null || tex.width <= 0 || tex.height <= 0) return;
        Vector3 scale = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(tex.width * Mathf.Abs(mRect.width), tex.height * Mathf.Abs(mRect.height), scale.z);
    }
}
