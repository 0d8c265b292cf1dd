/*
 * Builds a popup frame when the popup activates. A background sprite covers the content area plus
 * borders, an inner grunge sprite covers just the content size, and a close button is pinned to
 * the background's top-right corner. Setting width or height goes through SetSize, so both sprites
 * stay in step with the stored size.
 */
using UnityEngine;

public class BasePopup : NUIPopup
{
    protected UIBaseButton _closeButton;
    protected UISprite _background;
	protected UISprite _backgroundGrunge;

    private float _width;
    private float _height;
    /// <summary>
    /// Shows or hides the close button by its active state. OnActivate must have created the button
    /// first.
    /// </summary>
    public bool closeButtonEnabled
    {
        get {return _closeButton.gameObject.activeSelf;}
        set {_closeButton.gameObject.SetActive(value);}
    }
    /// <summary>
    /// Adds to the handler list instead of replacing it. When called after OnActivate, Close still
    /// runs as well.
    /// </summary>
    public void SetCloseButtonAction(System.Action onClick)
    {
        _closeButton.onClick += onClick;
    }
    public float width
    {
        get {return _width;}
        set {SetSize(value, height);}
    }
    public float height
    {
        get {return _height;}
        set {SetSize(width, value);}
    }

    protected float leftBorder		= 12.0f; // border from left
    protected float rightBorder		= 12.0f; // border from right
    protected float topBorder		= 12.0f; // border from top
    protected float bottomBorder	= 20.0f; // border from bottom

    /// <summary>
    /// With the default borders, SetSize(1270, 1000) makes the background 1294 by 1032, while the
    /// grunge stays 1270 by 1000.
    /// </summary>
    public virtual void SetSize(float width, float height)
    {
        _width = width;
        _height = height;
        UIUtil.SetSize(_background, width+leftBorder+rightBorder, height+topBorder+bottomBorder);
        UIUtil.SetSize(_backgroundGrunge, width, height);
    }

    protected override void OnActivate()
    {
		CheckPanelExists();

        _background = AttachPrefab<UISprite>("PopupBack", transform);
		_backgroundGrunge = AttachPrefab<UISprite>("PopupBackGrunge", transform);
        // Sizing happens before the close button is laid out, because the button is positioned
        // relative to the background.
        SetSize(1270f, 1000f);
        _closeButton = AttachPrefab<UIBaseButton>("CloseButton", transform);
        SetZOrder(_closeButton, -1);
        LayoutAbsolute( _closeButton, UIAnchorCustom.Side.TopRight, -60, -60, _background );
        // Assigning here replaces any handlers the prefab's button already had.
        _closeButton.onClick = Close;
		
		// Do any View specific setup ops here.
        base.OnActivate();
    }


    protected override void OnDeactivate()
    {
        // Do any View specific setup or cleanup ops here.
    }
}
