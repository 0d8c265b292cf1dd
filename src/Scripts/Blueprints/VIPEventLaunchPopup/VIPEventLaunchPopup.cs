/*
 * Shows a popup for a timed VIP event that features one weapon, with a live countdown to the
 * event's end. The caller opens the popup through Open, then calls Init with the weapon and end
 * time. Awake wires child widgets by path. Update redraws the countdown each frame from the stored
 * _endDate. The view-event button is hooked only while the popup is active. Deactivation raises
 * Closed, and the view-event button raises FullInfoRequested before closing.
 */
using System;
using UnityEngine;

public class VIPEventLaunchPopup : NUIPopup
{
	private ShopItemImage _shopItemImage;
	private UILabel _weaponName;
	private UILabel _weaponPower;
	private UILabel _weaponRegion;
	private UITexture _weaponFlag;
	private UILabel _timeToEndLabel;
	private DateTime _endDate;
	private UIBaseButton _viewEventButton;
	private UIBaseButton _closeButton;

	/// <summary>
	/// Both events start with an empty delegate, so invoking them needs no null check even when
	/// nothing has subscribed.
	/// </summary>
	public event Action FullInfoRequested = delegate
	{
	};

	public event Action<VIPEventLaunchPopup> Closed = delegate
	{
	};

	public static VIPEventLaunchPopup Open()
	{
		return NUIWindow.Open<VIPEventLaunchPopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<VIPEventLaunchPopup>();
	}

	/// <summary>
	/// Must run after Awake, since it writes into the child widgets that Awake looks up.
	/// </summary>
	public void Init(WeaponShopItem weaponToShow, DateTime endDate)
	{
		_endDate = endDate;
		_shopItemImage.Init(weaponToShow, false, false, false);
		if (weaponToShow.GetWeaponData().Type == WeaponType.TANK)
		{
			_shopItemImage.itemImage.transform.localRotation = Quaternion.identity;
		}
		_weaponName.text = weaponToShow.name;
		_weaponPower.text = weaponToShow.formattedPower;
		PlayerWeaponData weaponData = weaponToShow.GetWeaponData();
		// Regions are stored from zero and shown from one, so first 0 and last 0 gives "R1", while
		// first 2 and last 4 gives "R3-5".
		if (weaponData.FirstRegionFromZero == weaponData.LastRegionFromZero)
		{
			_weaponRegion.text = "R" + (weaponData.FirstRegionFromZero + 1);
		}
		else
		{
			_weaponRegion.text = "R" + (weaponData.FirstRegionFromZero + 1) + "-" + (weaponData.LastRegionFromZero + 1);
		}
		// SetRegionFlag is passed as the loader's callback, so the flag texture is filled in
		// through that callback rather than in this method.
		new RegionFlagLoader(SetRegionFlag, weaponData.Flag);
	}

	protected virtual void Update()
	{
		// DateTime.UtcNow is subtracted, so _endDate is compared as a UTC time.
		TimeSpan timeToEnd = _endDate - DateTime.UtcNow;
		// Hours come from TotalHours and are not wrapped at 24, so 26 h 5 m 9 s shows as
		// "26:05:09".
		_timeToEndLabel.text = string.Format("{0:0}:{1:D2}:{2:D2}", (int)timeToEnd.TotalHours, timeToEnd.Minutes, timeToEnd.Seconds);
	}

	protected virtual void Awake()
	{
		_shopItemImage = Util.FindComponentInChilds<ShopItemImage>(base.transform, "All/Weapon/ShopItemImage");
		_weaponName = Util.FindComponentInChilds<UILabel>(base.transform, "All/Weapon/Front/WeaponPanel/Name");
		_weaponPower = Util.FindComponentInChilds<UILabel>(base.transform, "All/Weapon/Front/WeaponPanel/Power");
		_weaponRegion = Util.FindComponentInChilds<UILabel>(base.transform, "All/Weapon/Front/WeaponPanel/Region");
		_weaponFlag = Util.FindComponentInChilds<UITexture>(base.transform, "All/Weapon/Front/WeaponPanel/Flag/FlagIcon");
		_timeToEndLabel = Util.FindComponentInChilds<UILabel>(base.transform, "All/Title/Time");
		_viewEventButton = Util.FindComponentInChilds<UIBaseButton>(base.transform, "All/ViewEventButton");
		_closeButton = Util.FindComponentInChilds<UIBaseButton>(base.transform, "All/CloseButton");
		// This assignment replaces any earlier click handler, which is why Close is wired once
		// here and not in OnActivate.
		_closeButton.onClick = delegate
		{
			Close();
		};
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		// The handler is added here and removed in OnDeactivate, so repeated activations do not
		// stack duplicate handlers.
		_viewEventButton.onClick += HandleOnClick;
	}

	protected override void OnDeactivate()
	{
		_viewEventButton.onClick -= HandleOnClick;
		this.Closed(this);
	}

	private void HandleOnClick()
	{
		this.FullInfoRequested();
		Close();
	}

	private void SetRegionFlag(Texture flag)
	{
		_weaponFlag.mainTexture = flag;
	}
}
