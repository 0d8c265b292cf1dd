/*
 * A mission button that shows a weapon's power and background color and is tied to a MissionTip.
 * SetInfo stores the tip and a closure that fills it with this button's TipInfo. ShowTip runs that
 * closure and shows or hides the tip at this button's position. Pressing the same button again
 * hides a tip that is already open.
 */
using UnityEngine;

public class MissionWeapon : UISimpleButton
{
    UISprite _back;
    UISprite _arm;
    public System.Action onShowTip;
    UILabel _power;
    MissionTip _tip;

    protected override void Awake()
    {
        base.Awake();
        GetComponent(ref _back, "Background");
        GetComponent(ref _power, "Label");
        GetComponent(ref _arm, "Arm");
        _power.text = "???";
    }

    public void SetInfo(TipInfo tipInfo, MissionTip tip)
    {
        _tip = tip;
        onShowTip = () => { _tip.SetInfo(tipInfo); };
        if (_power)
            _power.text = tipInfo.powerCurrentWeapon==0 ? " " : tipInfo.powerCurrentWeapon.ToString();
        _arm.gameObject.SetActive(tipInfo.powerCurrentWeapon != 0);
        if (_back)
            _back.color = tipInfo.color;
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (this.isPressed)
            ShowTip(false);
    }

    public void ShowTip(bool missionJustSelected)
    {
        // onShowTip is null until SetInfo runs, so SetInfo must come first; missions with the easy
        // color never show the tip.
        onShowTip();
        bool shouldShow = _back.color != MissionData.EASY_COLOR &&
                          (!_tip.gameObject.activeSelf || !_tip.IsPositionEqual(this.transform.position) ||
                           missionJustSelected);
        _tip.gameObject.SetActive(shouldShow);
        _tip.SetPosition(this.transform.position);
    }
}
