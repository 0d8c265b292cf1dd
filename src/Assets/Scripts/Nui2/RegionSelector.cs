/*
 * Controls a region picker: Init finds the region bar, optional dots and prev/next arrows under
 * caller-given path prefixes, and SetRegion syncs all of them and reports the region through the
 * callback. SetRegionBlink animates the next arrow once the selected region's missions are done,
 * and the locked/unlocked panels are toggled separately by SetActive or SetRegionLocked.
 */
using System;
using UnityEngine;

public class RegionSelector
{
	public int selectedRegion;

	public bool isSelectedRegionLocked;

	private RegionBar _regionBar;

	private UIDotsIndicator _regionDots;

	private UISimpleButton _regionNextButton;

	private UISimpleButton _regionPrevButton;

	private UIAnimationAlpha _regionNextButtonAnimation;

	private Transform _locked;

	private Transform _unlocked;

	private UILabel _regionLockedLabel;

	private Action<RegionData> _onChangeRegion;

	/// <summary>
	/// Path prefixes are joined straight to child names, so each must be empty or end with "/".
	/// </summary>
	public void Init(NUIElement parent, string regionPanelPath, string lockedPath, Action<RegionData> onChangeRegion)
	{
		_onChangeRegion = onChangeRegion;
		Util.GetComponent(parent, ref _regionBar, regionPanelPath + "RegionPanel");
		Util.TryGetComponent(parent, ref _regionDots, regionPanelPath + "RegionPanel/Switch/Dots");
		Util.GetComponent(parent, ref _regionNextButton, regionPanelPath + "RegionPanel/Switch/NextButton");
		Util.GetComponent(parent, ref _regionPrevButton, regionPanelPath + "RegionPanel/Switch/PrevButton");
		Util.GetComponent(parent, ref _regionLockedLabel, lockedPath + "Locked/RegionLockedLabel");
		Util.GetComponent(parent, ref _locked, lockedPath + "Locked");
		Util.GetComponent(parent, ref _unlocked, lockedPath + "Unlocked");
		_regionLockedLabel.text = Zenmetor.Localization.Strings.GetString("THIS MAP IS OUT YET LOCKED");
		_regionNextButtonAnimation = _regionNextButton.GetComponentInChildren<UIAnimationAlpha>();
		_regionNextButton.onClick += delegate
		{
			OnChangeRegion(1);
		};
		_regionPrevButton.onClick += delegate
		{
			OnChangeRegion(-1);
		};
	}

	/// <summary>
	/// The target index is clamped to the valid range, so a step past either end is ignored;
	/// nothing changes while a tutorial is running.
	/// </summary>
	public void OnChangeRegion(int change)
	{
		int num = Mathf.Clamp(selectedRegion + change, 0, RegionsHelper.GetRegionsCount() - 1);
		if (selectedRegion != num && MainSingleton.TutorialRoot == null)
		{
			SetRegion(Singleton<RegionsHelper>.Instance.GetRegionByIndex(num));
			SetRegionBlink();
		}
	}

	public void SetRegion(int idx)
	{
		SetRegion(Singleton<RegionsHelper>.Instance.GetRegionByIndex(idx));
	}

	/// <summary>
	/// Arrows at the ends are disabled and drawn white, the others tinted; with 4 regions at index
	/// 3 the next arrow is disabled. The callback runs last, after every widget shows the new
	/// region.
	/// </summary>
	public void SetRegion(RegionData regionData)
	{
		selectedRegion = RegionsHelper.RegionId2Index(regionData.RegionID);
		isSelectedRegionLocked = MainSingleton.LevelProgression.IsRegionLocked(selectedRegion);
		int num = selectedRegion + 1;
		bool flag = MainSingleton.LevelProgression.IsRegionLocked(num);
		if (_regionDots != null)
		{
			_regionDots.dotsCount = RegionsHelper.GetRegionsCount();
			_regionDots.currentDot = selectedRegion;
		}
		_regionPrevButton.isDisabled = selectedRegion <= 0;
		_regionPrevButton.SetColor((!_regionPrevButton.isDisabled) ? new Color(1f, 0.75f, 0f, 1f) : Color.white);
		_regionNextButton.isDisabled = selectedRegion >= RegionsHelper.GetRegionsCount() - 1;
		_regionNextButton.SetColor((!_regionNextButton.isDisabled) ? new Color(1f, 0.75f, 0f, 1f) : Color.white);
		_regionBar.SetRegion(regionData);
		_onChangeRegion(regionData);
	}

	/// <summary>
	/// Blinks when completed missions reach the region's mission count, e.g. 10 of 10, and stops
	/// otherwise.
	/// </summary>
	public void SetRegionBlink()
	{
		if (_regionNextButtonAnimation != null)
		{
			int regionProgress = MainSingleton.LevelProgression.GetRegionProgress(selectedRegion);
			int count = Singleton<MissionsHelper>.Instance.GetMissionsData(selectedRegion).Count;
			float num = (float)regionProgress / (float)count;
			if (num >= 1f)
			{
				_regionNextButtonAnimation.Play();
			}
			else
			{
				_regionNextButtonAnimation.Stop();
			}
		}
	}

	/// <summary>
	/// Inactive hides both panels; active shows exactly one, chosen by the lock state SetRegion
	/// computed.
	/// </summary>
	public void SetActive(bool active)
	{
		_unlocked.gameObject.SetActive(active && !isSelectedRegionLocked);
		_locked.gameObject.SetActive(active && isSelectedRegionLocked);
	}

	/// <summary>
	/// Sets the panels directly without touching isSelectedRegionLocked; a null text keeps the
	/// current label.
	/// </summary>
	public void SetRegionLocked(bool locked, string lockedText = null)
	{
		_unlocked.gameObject.SetActive(!locked);
		_locked.gameObject.SetActive(locked);
		if (lockedText != null)
		{
			_regionLockedLabel.text = lockedText;
		}
	}
}
