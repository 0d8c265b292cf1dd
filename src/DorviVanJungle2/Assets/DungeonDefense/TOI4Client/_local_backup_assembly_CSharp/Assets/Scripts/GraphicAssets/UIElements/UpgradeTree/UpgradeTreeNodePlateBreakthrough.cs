/*
 * Plate for a breakthrough node of the upgrade tree, adding a lock icon, a lock effect and a
 * coloured blob to the base node plate. UpdateVisual maps the node state to colours from the
 * settings, and OnStateChanged picks the animation for a new state. PlayUpgradeFail ramps toward
 * the upgraded colours and then snaps to the failed colour after a random delay.
 * PlayUpgradeComplete plays the lock's completion animations and then shows a reward popup. Both
 * sequences collect animations in _anims and redraw only when the longest one finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeTreeNodePlateBreakthrough : UpgradeTreeNodePlate
{
	public Material lockEmpty;

	public Material lockFull;

	private UITexture _lock;

	private UITexture _lockFx;

	private UISprite _blob;

	private UIPanel _flyDeltaPanel;

	private UILabelCustom _flyDeltaLabel;

	private UIAnimationList _flyDeltaAnimations;

	/// <summary>
	/// Holds the lock and colour animations of the current fail or complete sequence; each sequence
	/// stops and clears it before adding its own.
	/// </summary>
	private UIAnimationList _anims = new UIAnimationList(8);

	public static UpgradeTreeNodePlateBreakthrough Create()
	{
		return NUIElement.Create<UpgradeTreeNodePlateBreakthrough>();
	}

	protected override void Awake()
	{
		GetComponent(out _lock, "Lock");
		GetComponent(out _lockFx, "LockFx");
		GetComponent(out _blob, "Blob");
		GetComponent(out _flyDeltaLabel, "Label");
		_flyDeltaAnimations = new UIAnimationList(2);
		_flyDeltaAnimations.AddRange(_flyDeltaLabel.GetComponents<UIAnimation>());
		base.Awake();
	}

	protected void OnDestroy()
	{
	}

	public override void Init(UpgradeTreeData.NodeData node_, string weapon, UpgradeNodesSettings settings)
	{
		base.Init(node_, weapon, settings);
		_flyDeltaLabel.text = string.Empty;
		_flyDeltaLabel.gameObject.SetActive(false);
	}

	protected override void UpdateVisual()
	{
		// Only upgraded nodes get the upgraded back colour and the full lock. Any other state uses
		// the locked back colour, and the outline is hidden unless the node is upgraded or
		// available.
		bool isUpgraded = base.state == UpgradeTreeNodePlate.State.Upgraded;
		bool isAvailable = base.state == UpgradeTreeNodePlate.State.Available;
		_back.color = (isUpgraded ? _settings.btUpgradedColor : _settings.btLockedColor);
		_outline.color = (isUpgraded ? _settings.btUpgradedOutlineColor : _settings.btAvailableOutlineColor);
		_outline.alpha = ((isUpgraded || isAvailable) ? 1 : 0);
		_lock.material = (isUpgraded ? lockFull : lockEmpty);
		_lockFx.alpha = (isUpgraded ? 1 : 0);
		base.UpdateVisual();
	}

	public override bool IsBreakthroughNode()
	{
		return true;
	}

	public override string GetDescription()
	{
		return Zenmetor.Localization.Strings.GetString("Breakthrough Node");
	}

	public override void PlayUpgradeFail()
	{
		_anims.StopAndClear();
		// The fail moment follows one randomly chosen blink time; index 2 gives 1.125 * 0.75 + 0.5
		// = 1.34375 seconds after the start.
		float[] blinkTimes = new float[5] { 0.565f, 0.845f, 1.125f, 1.405f, 1.685f };
		int delayIndex = UnityEngine.Random.Range(0, blinkTimes.Length);
		float failDelay = blinkTimes[delayIndex] * 0.75f + 0.5f;
		UIAnimationUtil.GetAllUIAnimationsById(_lock, "blink", delegate(UIAnimation a)
		{
			_anims.Add(a);
		});
		// These two ramps play on their own and are not in _anims, so they neither decide the
		// longest animation nor get stopped by StopAndClear.
		_outline.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btAvailableOutlineColor, _settings.btUpgradedOutlineColor, 0f, 0.5f).Play();
		_back.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btLockedColor, _settings.btUpgradedColor, 0f, 0.5f).Play();
		UIAnimationColor outlineFailAnimation = _outline.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btUpgradedOutlineColor, _settings.btFailedColor, 0f, 0.1f);
		outlineFailAnimation.delayBeforeStart = failDelay;
		// When the outline reaches the failed colour, the node is flagged as just failed and the
		// blob pulses in that colour.
		outlineFailAnimation.onFinish = delegate
		{
			justFailed = true;
			_blob.color = _settings.btFailedColor;
			UIAnimationUtil.PlayAllUIAnimations(_blob);
		};
		UIAnimationColor backFailAnimation = _back.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btUpgradedColor, _settings.btFailedColor, 0f, 0.1f);
		backFailAnimation.delayBeforeStart = failDelay;
		_anims.Add(outlineFailAnimation);
		_anims.Add(backFailAnimation);
		// The longest collected animation ends the sequence: it clears the list, flags the state
		// change and redraws from the current state.
		_anims.GetLongest().onFinish = delegate
		{
			_anims.StopAndClear();
			stateChanged = true;
			UpdateVisual();
		};
		_anims.Play();
	}

	protected override void OnStateChanged(bool fromInit)
	{
		// Available always animates. Upgraded animates outside Init, and during Init only when
		// ShouldPlayComplete allows it.
		if (base.state == UpgradeTreeNodePlate.State.Available)
		{
			PlayBecomeAvailable();
		}
		else if (base.state == UpgradeTreeNodePlate.State.Upgraded && (!fromInit || ShouldPlayComplete()))
		{
			PlayUpgradeComplete();
		}
	}

	private void PlayUpgradeComplete()
	{
		_anims.StopAndClear();
		UIAnimationUtil.PlayAllUIAnimations(_lockFx);
		UIAnimationUtil.GetAllUIAnimationsById(_lock, "complete", delegate(UIAnimation a)
		{
			_anims.Add(a);
		});
		UIAnimationUtil.GetAllUIAnimationsById(_lock, "blink", delegate(UIAnimation a)
		{
			_anims.Add(a);
		});
		_outline.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btAvailableOutlineColor, _settings.btUpgradedOutlineColor, 0f, 0.5f).Play();
		_back.gameObject.AddComponent<UIAnimationColor>().Setup(_settings.btLockedColor, _settings.btUpgradedColor, 0f, 0.5f).Play();
		// After the longest lock animation ends, the blob pulses in the upgraded colour, the plate
		// redraws and a popup announces the HP reward.
		_anims.GetLongest().onFinish = delegate
		{
			_blob.color = _settings.btUpgradedColor;
			UIAnimationUtil.PlayAllUIAnimations(_blob);
			_anims.StopAndClear();
			stateChanged = true;
			UpdateVisual();
			justCompleted = true;
			InfoPopup infoPopup = InfoPopup.Open();
			infoPopup.Init(Zenmetor.Localization.Strings.GetString("Hooray!"), Zenmetor.Localization.Strings.GetStringFormat("You've been awarded +{0} HP.", 2f));
			infoPopup.closeButtonEnabled = true;
			infoPopup.AddButton(Zenmetor.Localization.Strings.GetString("OK"));
		};
		_anims.Play();
		// completePlayed is set as soon as the sequence starts, not when it ends.
		if (_upgrade != null)
		{
			_upgrade.completePlayed = true;
		}
	}

	public void PlayBecomeAvailable()
	{
		// Redraws once the outline's available animation finishes.
		UIAnimation uIAnimationsById = UIAnimationUtil.GetUIAnimationsById(_outline, "available");
		uIAnimationsById.onFinish = delegate
		{
			UpdateVisual();
		};
		uIAnimationsById.Play();
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
	}
}
