/*
 * Shows a centred "Please wait..." label that a tap outside cannot dismiss. Close does nothing
 * once the window manager reports this window closed.
 */
using UnityEngine;

public class PleaseWaitPopup : NUIPopup
{
	protected override void OnActivate()
	{
		closeOnTapOutsideOfWindow = false;
		UILabel uILabel = AttachLabel();
		uILabel.text = Zenmetor.Localization.Strings.GetString("Please wait...");
		LayoutAbsolute(uILabel, UIAnchorCustom.Side.Center);
		SetZOrder(uILabel, -1);
		base.OnActivate();
	}

	public override void Close()
	{
		if (!MainSingleton.NUI.windowManager.IsActiveWindowClosed(this))
		{
			base.Close();
		}
	}
}
