/*
 * Shows a popup with a title, a body text and one row of buttons. The body text has two modes: a
 * fixed label or a scrollable label. Awake builds the button grid once. OnActivate attaches the
 * title and a plain text label, and anchors the buttons to the bottom of the background. Setting
 * up one text mode destroys the other mode's label, so the two never coexist. SetText sizes the
 * popup from the measured text, while the scroll view is sized from the popup's current width and
 * height.
 */
using UnityEngine;
using System;

public class InfoPopup : BasePopup
{
    private UIPopupTitle _title;
    private UILabel _textLabel;
    private UILabel _textScrollableLabel;
    protected UIGridLayout _buttons;

    public static InfoPopup Open()
    {
        return NUIWindow.Open<InfoPopup>(null);
    }

    private void Awake()
    {
        // The grid is created here, before OnActivate anchors it, so Init can clear it and
        // AddButton can fill it on every activation.
        _buttons = new GameObject("Buttons").AddComponent<UIGridLayout>();
        Util.SetParentAndReset(_buttons.transform, base.transform);
        _buttons.Width = 1000f;
        SetZOrder(_buttons, -1);
    }

    private void InitTextLabel()
    {
        if (null != _textScrollableLabel)
        {
            DetachElement(_textScrollableLabel.GetComponent<NUIElement>());
            // The scrollable label is a child of the scroll controller's items, so destroying its
            // parent removes the whole scroll view, not just the label.
            UnityEngine.Object.Destroy(_textScrollableLabel.transform.parent.gameObject);
            _textScrollableLabel = null;
        }

        _textLabel = base.AttachLabel(38f, 930);
        SetZOrder(_textLabel, -1);
        LayoutAbsolute(_textLabel, UIAnchorCustom.Side.Center, 0f, 45f, _background);
    }

    private void InitScrollableText()
    {
        if (null != _textLabel)
        {
            DetachElement(_textLabel.GetComponent<NUIElement>());
            UnityEngine.Object.Destroy(_textLabel.gameObject);
            _textLabel = null;
        }

        // The height is fixed at 1000 first, because the clip range, collider and drag offset
        // below are all computed from width and height.
        SetSize(width, 1000f);

        UIScrollController scrollController = Util.CreateGameObject<UIScrollController>("SimpleScroll", new Type[0]);
        Util.AddChildAndReset(cachedTransform, scrollController.transform);

        // For example, width 1000 gives a visible area of 900 by 700 (1000 - 100 by 1000 - 300).
        scrollController.panel.clipRange = new Vector4(0f, 0f, width - 100, height - 300);
        // A zero x scale leaves dragging on the vertical axis only.
        scrollController.draggablePanel.scale = new Vector3(0, 1, 0);
        Util.SetLocal(scrollController.transform, 0f, 50f, -7f);
        scrollController.inputCollider.size = new Vector3(width, 13000f, 0f);
        scrollController.draggablePanel.disableDragIfFits = true;

        _textScrollableLabel = base.AttachLabel(34f, (int)width - 150);
        Util.AddChildAndReset(scrollController.items, _textScrollableLabel.cachedTransform);

        _textScrollableLabel.pivot = UIWidget.Pivot.TopLeft;

        UIUtil.SetFontSize(_textScrollableLabel, 30f);
        // With a top-left pivot, shifting left by half the line width (width - 150) centers the
        // text block horizontally.
        Util.SetLocalX(_textScrollableLabel.cachedTransform, -_textScrollableLabel.lineWidth / 2);
        _textScrollableLabel.shrinkToFit = true;

        // Dragging over the label itself then scrolls the panel.
        RegisterTempComponent(_textScrollableLabel.gameObject.AddComponent<UIDragPanelContents>());
        // Shifts the content up by height / 2 - 180, which is 320 for the 1000 height set above.
        scrollController.draggablePanel.MoveRelative(new Vector3(0, height / 2 - 180, 0));
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        _title = AttachElement<UIPopupTitle>("PopupTitle", base.transform);
        SetZOrder(_title, -1);
        LayoutAbsolute(_title, UIAnchorCustom.Side.Top, 0f, -60f, _background);

        InitTextLabel();

        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Bottom, 0f, 123f, _background);
    }

    public void Init(string title, string text)
    {
        // The title must not be null because ToUpper is called on it. A null or empty text leaves
        // any earlier text untouched.
        SetTitle(title.ToUpper());
        if (!string.IsNullOrEmpty(text))
        {
            SetText(text);
        }

        // All buttons are dropped here, so AddButton calls must come after Init.
        _buttons.Clear();
    }

    public void Init(string title)
    {
        Init(title, null);
    }

    public void SetText(string text)
    {
        if (null == _textLabel)
        {
            InitTextLabel();
        }

        _textLabel.text = text;
        // For example, a text measuring 500 by 200 makes the popup 600 wide and 700 high.
        width = UIUtil.GetTextSize(_textLabel).x + 100f;
        height = UIUtil.GetTextSize(_textLabel).y + 500f;
    }

    public void SetScrollableText(string text)
    {
        if (null == _textScrollableLabel)
        {
            InitScrollableText();
        }

        _textScrollableLabel.text = text;
    }

    public override void SetSize(float width, float height)
    {
        base.SetSize(width, height);

        // Keeps the button row 50 units inside each edge of the popup.
        _buttons.Width = width - 100f;
        _buttons.UpdateLayout();
    }

    public void SetTitle(string text)
    {
        if (_title != null)
        {
            _title.label.text = text;
            // An empty title is hidden by zero alpha rather than by deactivating it.
            _title.SetAlpha((!string.IsNullOrEmpty(text)) ? 1f : 0f);
        }
    }

    public void SetTitleColor(Color color)
    {
        if (_title != null)
        {
            _title.label.color = color;
        }
    }

    public UIMainButton AddButton(string text)
    {
        return AddButton(text, UIMainButton.Style.Normal);
    }

    public UIMainButton AddButton(string text, UIMainButton.Style style)
    {
        return AddButton(text, style, null);
    }

    public UIMainButton AddButton(string text, UIMainButton.Style style, System.Action action)
    {
        return AddButton(text, style, action, true);
    }

    /// <summary>
    /// Buttons close the popup by default. Close is added to onClick before the action, so it comes
    /// first in the invocation list.
    /// </summary>
    public UIMainButton AddButton(string text, UIMainButton.Style style, System.Action action, bool isCloseButton)
    {
        UIMainButton mainButton = AttachPrefab<UIMainButton>("MainButton", base.transform);
        mainButton.SetText(text);
        // Clears any handlers left on the prefab instance before new ones are added.
        mainButton.onClick = null;
        mainButton.SetStyle(style);
        mainButton.FitSizeToText();
        if (isCloseButton)
        {
            mainButton.onClick += Close;
        }
        if (action != null)
        {
            mainButton.onClick += action;
        }

        // The appear delay grows by 0.2 s per column already in the grid. For example, a third
        // button with colCount 2 waits 0.4 s.
        mainButton.PlayAppearAnimation(_buttons.colCount * 0.2f);
        // Every button goes into row 0, so the buttons form one horizontal row.
        _buttons.AddItemInRow(mainButton.gameObject, 0);
        return mainButton;
    }
}
