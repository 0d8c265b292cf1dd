/*
 * Offers two ways to get a free reward. The first button records the GET_FREE offer placement and
 * opens the CVA popup in reward mode, and the second asks TrialPayManager for free gold. While the
 * popup is active, any shop screen under it is hidden, and it is shown again on deactivation.
 */
using UnityEngine;

public class GetFreeRewardPopup : NUIPopup
{
	private UIMainButton _button1;

	private UIMainButton _button2;

	private UISimpleButton _closeButton;

	public static GetFreeRewardPopup Open()
	{
		return NUIWindow.Open<GetFreeRewardPopup>();
	}

	private void Awake()
	{
		closeOnTapOutsideOfWindow = true;
		GetComponent(out _button1, "All/Button1");
		GetComponent(out _button2, "All/Button2");
		GetComponent(out _closeButton, "All/CloseButton");
	}

	private void Start()
	{
		// Handlers are added in Start, after Awake has found the buttons.
		_button1.onClick += delegate
		{
			Close();
			GameStatisticAnalytics.CurrentCVAOfferPlacement = CVAOfferPlacement.GET_FREE;
			CVAPopup.Open().Init(CVAPopup.CVAPopupMode.OfferReward);
		};
		_button2.onClick += delegate
		{
			Close();
			TrialPayManager.GetFreeGold();
		};
		_closeButton.onClick += delegate
		{
			Close();
		};
	}

	protected override void OnActivate()
	{
		GameObject gameObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
		if ((bool)gameObject)
		{
			gameObject.GetComponent<ShopScreen>().Show(false);
		}
		base.OnActivate();
	}

	protected override void OnDeactivate()
	{
		GameObject gameObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
		if ((bool)gameObject)
		{
			gameObject.GetComponent<ShopScreen>().Show(true);
		}
		base.OnDeactivate();
	}
}
