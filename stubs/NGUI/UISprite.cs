// Part of the stand-in for NGUI 2.x, written from the game's callers: a sprite widget showing one sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mChanged = true; } } }
    public string spriteName { get { return mSpriteName; } set { value = value ?? ""; if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }
    public Type type { get { return mType; } set { mType = value; mChanged = true; } }
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; mChanged = true; } }
    public float fillAmount { get { return mFillAmount; } set { value = Mathf.Clamp01(value); if (mFillAmount != value) { mFillAmount = value; mChanged = true; } } }
    public override Material material { get { return mMat != null ? mMat : mAtlas != null ? mAtlas.spriteMaterial : null; } }

    public UIAtlas.Sprite GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

    // Sizes the sprite to its pixels in the atlas, when the atlas knows them.
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sprite = GetAtlasSprite();
        if (sprite == null || sprite.outer.width <= 0f || sprite.outer.height <= 0f) return;
        Vector3 scale = cachedTransform.localScale;
        cachedTransform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, scale.z);
    }
}
