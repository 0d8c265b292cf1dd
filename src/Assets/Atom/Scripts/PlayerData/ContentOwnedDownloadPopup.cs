using System;
using System.Collections.Generic;

// Downloads the packs of what the player owns and has equipped; onClose runs when the popup closes, downloaded or not.
public class ContentOwnedDownloadPopup : RegionDownloadPopup
{
	private Action _onClose;

	public static new ContentOwnedDownloadPopup Open()
	{
		return NUIWindow.Open<ContentOwnedDownloadPopup>();
	}

	public void Init(List<string> packs, Action onSuccess, Action onClose)
	{
		_onClose = onClose;
		Init(null, packs, onSuccess, null);
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		Action done = _onClose;
		_onClose = null;
		if (done != null)
			done();
	}
}
