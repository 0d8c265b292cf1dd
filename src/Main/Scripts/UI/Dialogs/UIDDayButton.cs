/*
 * Button with pressed and unpressed sprites and two text labels. Awake finds the children and then
 * applies the inspector size and style, so both need those children. SetSize resizes both sprites
 * and the box collider, SetStyle tints the sprites and labels, and OnPress swaps which sprite is
 * visible. OnDisabled remembers the style in use so that it can be restored when the button is
 * enabled again. SetStyle, SetSize and SetText each stop and clear the animation list.
 */
using UnityEngine;

public class UIDDayButton : UIBaseButton
{
    public const float defaultWidth = 331;
    public const float defaultHeight = 137;

    public UIMainButton.Style   defaultStyle = UIMainButton.Style.Normal;
    /// <summary>
    /// Holds the last size given to SetSize; SetWidth and SetHeight keep the other dimension.
    /// </summary>
    public float                width           = defaultWidth;
    public float                height          = defaultHeight;
    /// <summary>
    /// Added on top of the sprite size, so the touch area can be larger than the visible button.
    /// </summary>
    public Vector2              additionalColliderSize;

    private UISprite            _pressed;
    private UISprite            _unpressed;
    private UILabel             _label1;
    private UILabel             _label2;
    
    private UIMainButton.Style  _currentStyle = UIMainButton.Style.Normal;
    /// <summary>
    /// Saved when the button is disabled and reapplied when it is enabled.
    /// </summary>
    private UIMainButton.Style  _lastStyle = UIMainButton.Style.Normal;
    
    private UIAnimationList     _anims      = new UIAnimationList(16);


    public UIDDayButton()
        : base()
    {
    }

    public UILabel label1 { get { return _label1; } }
    public UILabel label2 { get { return _label2; } }


    public void SetWidth(float w)
    {
        SetSize(w, height);
    }

    public void SetHeight(float h)
    {
        SetSize(width, h);
    }

    protected override void Awake()
    {
        base.Awake();

        GetComponent<UISprite>(ref _pressed,    "Pressed");
        GetComponent<UISprite>(ref _unpressed,  "Unpressed");
        GetComponent<UILabel>(ref _label1,      "Label1");
        GetComponent<UILabel>(ref _label2,      "Label2");

        // Size comes before style, and both come after the lookups above, because both use the
        // sprites.
        SetSize(width, height);
        SetStyle(defaultStyle);
        
        _pressed.gameObject.SetActive(false);
        _unpressed.gameObject.SetActive(true);
    }

    void Start()
    {
    }

    public void SetStyle(UIMainButton.Style style)
    {
        _currentStyle = style;

        _anims.StopAndClear();
        
        // Labels on a disabled button are drawn at 30% alpha.
        _label1.alpha = (style == UIMainButton.Style.Disabled) ? 0.3f : 1.0f;
        _label2.alpha = (style == UIMainButton.Style.Disabled) ? 0.3f : 1.0f;

        UIMainButton.SetSpriteAndColor(_unpressed, style, false);
        UIMainButton.SetSpriteAndColor(_pressed, style, true);
    }

    public virtual void SetSize(float width, float height)
    {
        _anims.StopAndClear();

        this.width = width;
        this.height = height;

        UIUtil.SetSize(_unpressed, width, height);
        Util.SetLocal(_unpressed.cachedTransform, 0f, 0f, 0f);

        UIUtil.SetSize(_pressed, width, height);
        Util.SetLocal(_pressed.cachedTransform, 0f, 0f, 0f);

        // E.g. 331×137 with an extra (20,10) gives a 351×147 collider with zero depth.
        boxCollider.size = new Vector3(width + additionalColliderSize.x, height + additionalColliderSize.y, 0);
    }

    public void SetText(string text)
    {
        SetText(text, null);
    }

    public virtual void SetText(string text1, string text2)
    {
        _anims.StopAndClear();

        bool no2 = string.IsNullOrEmpty(text2);

        _label1.text = text1;
        _label2.text = text2;

        // With a second line, label1 moves up to y 20 and label2 sits at -30; without one, label1
        // is centred at 0.
        Util.SetLocal(_label1.cachedTransform, _label1.cachedTransform.localPosition.x, no2 ? 0 : 20, -10);
        Util.SetLocal(_label2.cachedTransform, _label2.cachedTransform.localPosition.x, -30, -10);
    }

    public void FitSizeToText()
    {
        // The width is the text width plus 100, never below 331, e.g. text 200 → 331 and text 300
        // → 400; the height is reset to 137.
        float textWidthOffset = (UIUtil.GetTextSize(_label1).x + 100);
        SetSize(Mathf.Max(textWidthOffset, defaultWidth), defaultHeight);
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        _pressed.gameObject.SetActive(isPressed);
        _unpressed.gameObject.SetActive(!isPressed);
    }

    /// <summary>
    /// The current style is saved only when disabling, before Disabled replaces it.
    /// </summary>
    protected override void OnDisabled(bool disabled)
    {
        if (disabled)
        {
            _lastStyle = _currentStyle;
        }

        SetStyle(disabled ? UIMainButton.Style.Disabled : _lastStyle);
    }

    public bool IsPlaying()
    {
        return _anims.IsPlaying();
    }

    public void PlayAppearAnimation(float delay)
    {
        if (!gameObject.activeSelf)
            return;
    }
}
