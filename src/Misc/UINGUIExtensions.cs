/*
 * Static helpers and NGUI extensions. They convert between screen pixels and a UI space fixed at
 * 1280 units high, size widgets through their transform's localScale, set up textures and sprites,
 * scale label fonts and override label materials. They also format currency strings with NGUI
 * colour tags. The currency symbol fields start empty and are read on every format call.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class UIUtil
{
    /// <summary>
    /// UI height is fixed and width follows the aspect ratio. On a 1920x1080 screen, the width is
    /// 1280 × 1.778, about 2276.
    /// </summary>
    const float UIRootConstantHeight = 1280f;
	public static string ScSymbol = string.Empty;
	public static string HcSymbol = string.Empty;
	public static string RpSymbol = string.Empty;
	public static string EnSymbol = string.Empty;
	public static string HpSymbol = string.Empty;
	public static string FpSymbol = string.Empty;
	public static string SuitSymbol = string.Empty;
	
    //Screen Space

    public static float ScreenAspect()
    {
        return (float)Screen.width / (float)Screen.height;
    }

    public static float ScreenHeight()
    {
        return UIRootConstantHeight;
    }

    public static float ScreenWidth()
    {
        return ScreenHeight() * ScreenAspect();
    }

    /// <summary>
    /// Maps viewport coordinates in the 0..1 range to UI units centred on the screen. (0.5, 0.5)
    /// gives (0, 0), and (1, 1) gives (width/2, 640).
    /// </summary>
    public static Vector2 ViewportPointToScreenPoint(Vector2 viewPos)
    {
        return new Vector2(ScreenWidth() * (viewPos.x - 0.5f), ScreenHeight() * (viewPos.y - 0.5f));
    }

    /// <summary>
    /// On a 720-pixel-high screen, one pixel is 1280/720, about 1.78 UI units. LocalToPixels is the
    /// inverse.
    /// </summary>
    public static float PixelsToLocal()
    {
        return ScreenHeight() / Screen.height;
    }

    public static float LocalToPixels()
    {
        return ((float)Screen.height) / ScreenHeight();
    }

    //UITexture
    public static void SetTexture(this UITexture widget, Texture texture)
    {
        widget.mainTexture = texture;
    }

    public static void SetTexture(this UITexture widget, string texturePath)
    {
        Texture2D texture = ResourcesManager.Load(texturePath) as Texture2D;
        SetTexture(widget, texture);
    }

    /// <summary>
    /// The widget's scale becomes the texture's pixel size times scale, so the texture must not be
    /// null.
    /// </summary>
    public static void SetTextureAndResize(this UITexture widget, Texture texture, float scale)
    {
        SetTexture(widget, texture);
        widget.transform.localScale = new Vector3(texture.width * scale, texture.height * scale, 1);
    }

    public static void SetTextureAndResize(this UITexture widget, string texturePath, float scale)
    {
        SetTextureAndResize(widget, ResourcesManager.Load<Texture>(texturePath), scale);
    }

    //UIWidget
    public static UIWidget SetSize(this UIWidget w, float width, float height)
    {
        w.cachedTransform.localScale = new Vector3(width, height, 1);
        return w;
    }

    public static UIWidget SetWidth(this UIWidget w, float width)
    {
        // Width and height live in localScale, so SetWidth reads the current height back to keep
        // it.
        w.cachedTransform.localScale = new Vector3(width, GetHeight(w), 1);
        return w;
    }

    public static UIWidget SetHeight(this UIWidget w, float height)
    {
        w.cachedTransform.localScale = new Vector3(GetWidth(w), height, 1);
        return w;
    }

    public static float GetWidth(this UIWidget w)
    {
        return w.cachedTransform.localScale.x;
    }

    public static float GetHeight(this UIWidget w)
    {
        return w.cachedTransform.localScale.y;
    }

    //UISprite
    public static void ResizeToSpriteSize(this UISprite s)
    {
        ResizeToSpriteSize(s, 1);
    }

    /// <summary>
    /// Does nothing when the atlas has no sprite for this widget.
    /// </summary>
    public static void ResizeToSpriteSize(this UISprite s, float scale)
    {
        UIAtlas.Sprite sprite = s.GetAtlasSprite();
        if (sprite != null)
        {
            s.SetSize(sprite.outer.width * scale, sprite.outer.height * scale);
        }
    }

    public static void DestroyChilds(this UIGrid obj)
    {
        Transform objTransform = obj.transform;
        while (objTransform.childCount > 0)
        {
            Transform child = objTransform.GetChild(0);
            // The child is detached first because Destroy is deferred. Otherwise childCount would
            // not drop during the loop.
            child.SetParent(null);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }


    //UILabel
    public static UILabel SetFontSize(this UILabel l, float scale)
    {
        l.cachedTransform.localScale = new Vector3(scale, scale, 1);
        l.MarkAsChanged();
        return l;
    }

    public static float GetFontSize(this UILabel l)
    {
        return l.cachedTransform.localScale.x;
    }

    public static Vector2 GetTextSize(this UILabel l)
    {
        return new Vector2(l.relativeSize.x * l.cachedTransform.localScale.x, l.relativeSize.y * l.cachedTransform.localScale.y);
    }

    public static void SetMaterial(this UILabel l, Material m)
    {
        SetMaterial(l, m, true);
    }

    /// <summary>
    /// Only UILabelCustom labels get the override; other labels are left unchanged. keepTexture
    /// writes the label's texture into the passed material itself.
    /// </summary>
    public static void SetMaterial(this UILabel l, Material m, bool keepTexture)
    {
        if (l is UILabelCustom)
        {
            if (keepTexture)
            {
                m.mainTexture = l.mainTexture;
            }

            (l as UILabelCustom).overrideMaterial = m;
        }
        else
        {
        }
    }

    public static bool IsUIScene()
    {
        return Application.loadedLevelName == "UI";
    }

	public static string ToNGUIString(this Color c)
	{
		return "[" + NGUITools.EncodeColor(c) + "]";
	}

	/// <summary>
	/// Sets the atlas sprite's outer width to the widget's absolute width minus one, and shrinks
	/// the widget by one while keeping its sign. A widget of width -64 gives an outer width of 63
	/// and a widget width of -63. The atlas change affects every sprite that uses that atlas entry.
	/// </summary>
	public static void FixSpriteBleedingByMakingWidthSmallerOnOnePixel(UISprite s)
	{
		var width = Mathf.Abs(s.GetWidth()) - 1;
		var atlasInfo = s.atlas.GetSprite(s.spriteName);

		var rect = new Rect(atlasInfo.outer);
		rect.width = width;
		atlasInfo.outer = rect;

		s.SetWidth(Mathf.Sign(s.GetWidth()) * width);
	}

	/// <summary>
	/// Tier 3 selects "Tier3Icon"; zero or a negative tier selects the star icon.
	/// </summary>
	public static void SetupTierIcon(UISprite icon, int tier)
	{
		if (tier > 0)
		{
			icon.spriteName = "Tier" + tier + "Icon";
		}
		else
		{
			icon.spriteName = "TierStarIcon";
		}
	}

	public static string FormatCurrencyString(int count)
	{
		return FormatCurrencyStringImpl(count, string.Empty);
	}

	public static string FormatCurrencyString(int count, string currency, bool colorTag)
	{
		// Soft currency is checked first, then hard; any other currency string is formatted as RP.
		if (Utils.IsSoftCurrency(currency))
		{
			return FormatScCurrencyString(count, colorTag);
		}

		if (Utils.IsHardCurrency(currency))
		{
			return FormatHcCurrencyString(count, colorTag);
		}
		
		return FormatRpCurrencyString(count, colorTag);
	}
	
	public static string FormatRpCurrencyString(int count, bool colorTag = false)
	{
		return FormatCurrencyStringImpl(count, RpSymbol, colorTag ? (Color?)Const.CURRENCY_3_COLOR : null);
	}
	public static string FormatHcCurrencyString(int count, bool colorTag = false)
	{
		return FormatCurrencyStringImpl(count, HcSymbol, colorTag ? (Color?)Const.CURRENCY_2_COLOR : null);
	}

	public static string FormatScCurrencyString(int count, bool colorTag = false)
	{
		return FormatCurrencyStringImpl(count, ScSymbol, colorTag ? (Color?)Const.CURRENCY_1_COLOR : null);
	}
	
	static string FormatCurrencyStringImpl(int count, string symbol)
	{
		return FormatCurrencyStringImpl(count, symbol, null);
	}

	static string FormatCurrencyStringImpl(int count, string symbol, Color? color)
	{
		// Produces the colour tag, the symbol, the count with group separators for the current
		// culture, then "[-]". The "[-]" is added even without a colour. A count of 12345 with an
		// empty symbol and no colour gives "12,345[-]", and 0 gives "0[-]".
		return string.Format("{1}{0}{2:#,###0}[-]", symbol, color.HasValue ? color.Value.ToNGUIString() : string.Empty, count);
	}
}
