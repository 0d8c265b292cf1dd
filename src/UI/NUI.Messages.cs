using System;
using Zenmetor.Localization;

// The NUI's message popups (InfoPopup with a title, a text and an OK button).
public partial class NUI
{
	public InfoPopup ShowInfoPopup(string text)
	{
		return ShowInfoPopup(string.Empty, text);
	}

	public InfoPopup ShowInfoPopup(string title, string text)
	{
		return ShowInfoPopup(title, text, null);
	}

	// onClose runs however the popup closes: its OK button, its close button or the back key (which taps the close button).
	public InfoPopup ShowInfoPopup(string title, string text, Action onClose)
	{
		InfoPopup popup = InfoPopup.Open();
		popup.Init(title, text);
		popup.AddButton(Strings.GetString("OK"), UIMainButton.Style.Positive, onClose);
		if (onClose != null)
			popup.SetCloseButtonAction(onClose);
		return popup;
	}

	public InfoPopup ShowNoNetworkPopup()
	{
		NoNetworkWarningWasShown = true;
		return ShowInfoPopup(Strings.GetString("NO INTERNET CONNECTION"), Strings.GetString("Please check your internet connection and try again."));
	}

	// Shows the no-network popup when the network is not reachable; tells whether it did.
	public bool TryShowNoNetworkPopup()
	{
		if (Utils.IsNetworkReachable())
			return false;
		ShowNoNetworkPopup();
		return true;
	}

	public InfoPopup ShowIAPNoNetworkPopup()
	{
		NoNetworkWarningWasShown = true;
		return ShowInfoPopup(Strings.GetString("NO INTERNET CONNECTION"), Strings.GetString("Purchases need an internet connection. Please check your connection and try again."));
	}

	public InfoPopup ShowIAPDeferredPopup()
	{
		return ShowInfoPopup(Strings.GetString("PURCHASE PENDING"), Strings.GetString("Your purchase is waiting for approval. You will receive it as soon as it is approved."));
	}

	public InfoPopup ShowIAPCanceledPopup()
	{
		return ShowInfoPopup(Strings.GetString("PURCHASE CANCELED"), Strings.GetString("Your purchase was canceled."));
	}

	public InfoPopup ShowDownloadErrorPopup(NetworkToastType type)
	{
		if (type == NetworkToastType.INFO_CONTENT_DOWNLOAD_NO_CONNECTION)
			return ShowNoNetworkPopup();
		return ShowInfoPopup(Strings.GetString("IDS_PACKS_LOADING_FAILED_TITLE"), Strings.GetString("IDS_PACKS_LOADING_FAILED_TEXT"));
	}
}
