/*
 * Lists the weapons a mission requires, with cancel, store and an optional start button. Awake
 * finds the child elements by path, and OnActivate anchors the title, subtitle, buttons and
 * requirement area to the background. Callers then call Init, set up the buttons, and call
 * AddRequirementInfo once per row. Each row is placed 180 units below the previous one, and the
 * row container is raised by half that stack so the list stays centred around a fixed offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequirementWeaponPopup : BasePopup
{
    private UIPopupTitle _title;
    private Transform _subTitle;
    private UILabel _subTitleLabel;
    private Transform _buttons;
    private UIMainButton _buttonCancel;
    private UIMainButton _buttonStore;
    private UIMainButton _buttonStart;
    private Transform _requirementDescription;
    private Transform _requirementDescriptionLocal;
    private List<UIRequirementWeaponInfoBlock> _requirementWeaponInfos;

    /// <summary>
    /// Base upward shift of the row container, added in AddRequirementInfo.
    /// </summary>
    private float offsetFromCenter = 50;

    public static RequirementWeaponPopup Open()
    {
        return NUIWindow.Open<RequirementWeaponPopup>();
    }

    public override float GetFadeAlpha()
    {
        return 1.0f;
    }

    public override float GetAnimationDuration()
    {
        return 0f;
    }

    void Awake()
    {
        _title = this.AttachElement<UIPopupTitle>("PopupTitle", transform);
        _subTitle = transform.Find("Subtitle");
        _subTitleLabel = transform.Find("Subtitle/TextLabel").GetComponent<UILabel>();
        _buttons = transform.Find("Buttons");
        _buttonCancel = transform.Find("Buttons/Cancel").GetComponent<UIMainButton>();
        _buttonStore = transform.Find("Buttons/Store").GetComponent<UIMainButton>();
        _buttonStart = transform.Find("Buttons/ProceedWithCaution").GetComponent<UIMainButton>();
        _requirementDescription = transform.Find("RequirementDescription");
        _requirementDescriptionLocal = transform.Find("RequirementDescription/Local");
        _requirementWeaponInfos = new List<UIRequirementWeaponInfoBlock>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        SetZOrder(_title, -6);
        LayoutAbsolute(_title, UIAnchorCustom.Side.Top, 0.0f, -70f - topBorder, _background);
        UIUtil.SetSize(_title.label, 54f, 54f);

        LayoutAbsolute(_subTitle, UIAnchorCustom.Side.Top, 0.0f, -260f - topBorder, _background);
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Bottom, 0.0f, 50 + bottomBorder, _background);
        LayoutAbsolute(_requirementDescription, UIAnchorCustom.Side.Center, 0.0f, -100.0f, _background);
    }

    /// <summary>
    /// The title is uppercased, and showProceedButton only toggles the start button; its action
    /// comes from InitStartButton.
    /// </summary>
    public void Init(string title, string text, bool showProceedButton)
    {
        SetText(text);
        SetTitle(title.ToUpper());
        _buttonStart.gameObject.SetActive(showProceedButton);
    }

    /// <summary>
    /// Cancel always closes the popup first and then runs click.
    /// </summary>
    public void InitCancelButton(string text, UIMainButton.Style style, System.Action click)
    {
        _buttonCancel.SetText(text);
        _buttonCancel.SetStyle(style);
        _buttonCancel.onClick = Close;
        _buttonCancel.onClick += click;
    }

    /// <summary>
    /// Assignment replaces any earlier store action, so the last call decides where the button
    /// leads.
    /// </summary>
    public void InitStoreButton(string text, UIMainButton.Style style, System.Action click)
    {
        _buttonStore.SetText(text);
        _buttonStore.SetStyle(style);
        _buttonStore.onClick = click;
    }

    public void InitStartButton(string text, UIMainButton.Style style, System.Action click)
    {
        _buttonStart.SetText(text);
        _buttonStart.SetStyle(style);
        _buttonStart.onClick = click;
    }

    public void SetText(string text)
    {
        _subTitleLabel.text = text;
    }

    /// <summary>
    /// With n rows already added, the new row goes to local y -180·n and the container to 90·n +
    /// 50. After a third row the container sits at 230 and the rows at 230, 50 and -130, which
    /// keeps the middle row at 50.
    /// </summary>
    public void AddRequirementInfo(RequirementInfo info)
    {
        const float offset = 180;

        UIRequirementWeaponInfoBlock infoBlock = this.AttachElement<UIRequirementWeaponInfoBlock>("RequirementWeaponInfoBlock", _requirementDescriptionLocal);
        // If the block cannot be attached, the row is skipped and the count does not grow.
        if (infoBlock == null)
        {
            return;
        }

        infoBlock.SetInfo(info);

        Util.SetLocalY(infoBlock.transform, _requirementWeaponInfos.Count * -offset);
        Util.SetLocalY(_requirementDescriptionLocal, _requirementWeaponInfos.Count * offset / 2 + offsetFromCenter);
        _requirementWeaponInfos.Add(infoBlock);
    }

    public override void SetSize(float width, float height)
    {
        base.SetSize(width, height);
    }

    /// <summary>
    /// An empty or null text hides the title by setting its alpha to 0.
    /// </summary>
    public void SetTitle(string text)
    {
        _title.label.text = text;
        if (_title != null)
        {
            _title.SetAlpha(!string.IsNullOrEmpty(text) ? 1.0f : 0.0f);
        }
    }
}
