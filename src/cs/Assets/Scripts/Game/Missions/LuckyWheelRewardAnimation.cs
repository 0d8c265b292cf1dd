/*
 * Animates a reward reveal from one time value: each frame, AnimationTime times AnimationTimeScale
 * is fed into curve sets that move the "Local" child of each MysteryBoxItem, the wheel's fixed
 * parts, any custom transforms and widget alphas. In popup mode every item gets the central
 * curves. Otherwise items are sorted into left, right or central, either by their x position
 * against the winning item or against a fixed ±164.5 band. AnimationTime is not advanced here;
 * MysteryBoxItem.PlayAnimation sets it, advances it and toggles enabled. While the BlickAnimation
 * S sample is positive, highlight overlays are attached to widgets, and the shared line parameters
 * are pushed into UIAnimationShaderBlickEx every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LuckyWheelRewardAnimation : MonoBehaviour
{
	public bool PopupMode;

	public float AnimationTime;

	public float AnimationTimeScale = 1f;

	public AnimationCurves LeftWidgets;

	public AnimationCurves RightWidgets;

	public AnimationCurves TopWidgets;

	public AnimationCurves CentralWidget;

	public AnimationCurves BlickAnimation;

	private UIAtlas _uiAtlasHome;

	public bool BulletsAreVisible = true;

	public List<AnimationCurves> CustomAnimations = new List<AnimationCurves>();

	public List<AnimationCurves> CustomAlphaAnimations = new List<AnimationCurves>();

	public float BlickLineA = 0.707f;

	public float BlickLineB = 0.707f;

	public float BlickLineWidth = 0.05f;

	public float AnimationApogeeTime = 1.5f;

	/// <summary>
	/// Holds overlays added by CreateBlinkOverlay; a non-empty list means overlays exist, so they
	/// are created once per stretch of positive S and removed together.
	/// </summary>
	private List<UIAnimationShaderBlickEx> _blinkOverlay = new List<UIAnimationShaderBlickEx>();

	/// <summary>
	/// Fixed length of the reveal; PlayAnimation keeps advancing AnimationTime until it passes this
	/// value.
	/// </summary>
	public float AnimationDuration => 3f;

	private UIAnimationShaderBlickEx CreateBlinkOverlay(UIWidget widget)
	{
		UIAnimationShaderBlickEx uIAnimationShaderBlickEx = widget.gameObject.AddComponent<UIAnimationShaderBlickEx>();
		_blinkOverlay.Add(uIAnimationShaderBlickEx);
		return uIAnimationShaderBlickEx;
	}

	/// <summary>
	/// Takes the first scene sprite whose atlas is named "UIAtlasHome"; if none is found,
	/// _uiAtlasHome stays null and blink overlays are never created.
	/// </summary>
	private void Awake()
	{
		UISprite[] array = Object.FindObjectsOfType<UISprite>();
		foreach (UISprite uISprite in array)
		{
			if (uISprite.atlas && ((Object)uISprite.atlas).name == "UIAtlasHome")
			{
				_uiAtlasHome = uISprite.atlas;
				break;
			}
		}
	}

	/// <summary>
	/// Calls SetVisibleOnPause with false while enabled and with true in OnDisable, so the two
	/// calls stay paired with the component's enabled state.
	/// </summary>
	private void OnEnable()
	{
		if ((bool)MainSingleton.TutorialRoot)
		{
			MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(false);
		}
	}

	private void OnDisable()
	{
		if ((bool)MainSingleton.TutorialRoot)
		{
			MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(true);
		}
	}

	private void Update()
	{
		if (!base.enabled)
		{
			return;
		}
		UIAnimationShaderBlickEx.BlickLineA = BlickLineA;
		UIAnimationShaderBlickEx.BlickLineB = BlickLineB;
		// C is cleared each frame and set to the sampled X only at the end when S is positive, so
		// the line is parked at 0 otherwise.
		UIAnimationShaderBlickEx.BlickLineC = 0f;
		UIAnimationShaderBlickEx.BlickLineWidth = BlickLineWidth;
		float t = AnimationTime * AnimationTimeScale;
		MysteryBoxItem[] componentsInChildren = GetComponentsInChildren<MysteryBoxItem>();
		MysteryBoxItem mysteryBoxItem = null;
		// This branch needs a ShopScreen on the same object; items are placed relative to the
		// winner the shop reports.
		if (Application.isPlaying && !PopupMode && GetComponent<ShopScreen>().isLuckyWheelActive)
		{
			ShopScreen component = GetComponent<ShopScreen>();
			mysteryBoxItem = component.GetWinningMysteryBoxItem();
			if ((bool)mysteryBoxItem)
			{
				MysteryBoxItem[] array = componentsInChildren;
				foreach (MysteryBoxItem mysteryBoxItem2 in array)
				{
					if (mysteryBoxItem2 == mysteryBoxItem)
					{
						CentralWidget.Apply(mysteryBoxItem2.transform.FindChild("Local").transform, t);
					}
					else if (mysteryBoxItem.transform.localPosition.x - mysteryBoxItem2.transform.localPosition.x < 0f)
					{
						RightWidgets.Apply(mysteryBoxItem2.transform.FindChild("Local").transform, t);
					}
					else if (mysteryBoxItem.transform.localPosition.x - mysteryBoxItem2.transform.localPosition.x > 0f)
					{
						LeftWidgets.Apply(mysteryBoxItem2.transform.FindChild("Local").transform, t);
					}
				}
			}
		}
		else if (!PopupMode)
		{
			MysteryBoxItem[] array = componentsInChildren;
			foreach (MysteryBoxItem mysteryBoxItem3 in array)
			{
				// Example: x 200 is right, x -200 is left, x 0 is central; the last item inside
				// the band becomes the chosen item for later steps.
				if (mysteryBoxItem3.transform.localPosition.x > 164.5f)
				{
					RightWidgets.Apply(mysteryBoxItem3.transform.FindChild("Local").transform, t);
				}
				else if (mysteryBoxItem3.transform.localPosition.x < -164.5f)
				{
					LeftWidgets.Apply(mysteryBoxItem3.transform.FindChild("Local").transform, t);
				}
				else
				{
					mysteryBoxItem = mysteryBoxItem3;
					CentralWidget.Apply(mysteryBoxItem3.transform.FindChild("Local").transform, t);
				}
			}
		}
		else
		{
			// Popup mode treats the first child item as the chosen one and assumes at least one
			// exists.
			mysteryBoxItem = componentsInChildren[0];
			MysteryBoxItem[] array = componentsInChildren;
			foreach (MysteryBoxItem mysteryBoxItem4 in array)
			{
				CentralWidget.Apply(mysteryBoxItem4.transform.FindChild("Local").transform, t);
			}
		}
		// With no chosen item, the wheel parts, custom animations and overlays are all left
		// untouched this frame.
		if (!mysteryBoxItem)
		{
			return;
		}
		if (!PopupMode)
		{
			Transform component2 = null;
			Util.GetComponent(this, ref component2, "LuckyWheel/Bottom/Left");
			LeftWidgets.Apply(component2, t);
			Transform component3 = null;
			Util.GetComponent(this, ref component3, "LuckyWheel/Bottom/Right");
			RightWidgets.Apply(component3, t);
			Transform component4 = null;
			Util.GetComponent(this, ref component4, "LuckyWheel/Top");
			TopWidgets.Apply(component4, t);
		}
		foreach (AnimationCurves customAnimation in CustomAnimations)
		{
			if ((bool)customAnimation.affectedTransform)
			{
				// Transforms whose name contains "bullet" in any case follow BulletsAreVisible,
				// which PlayAnimation sets for weapon and suit rewards.
				if (((Object)customAnimation.affectedTransform).name.ToLower().Contains("bullet"))
				{
					customAnimation.affectedTransform.gameObject.SetActive(BulletsAreVisible);
				}
				customAnimation.Apply(customAnimation.affectedTransform, t);
			}
		}
		foreach (AnimationCurves customAlphaAnimation in CustomAlphaAnimations)
		{
			if ((bool)customAlphaAnimation.affectedTransform)
			{
				UIWidget component5 = customAlphaAnimation.affectedTransform.GetComponent<UIWidget>();
				if ((bool)component5)
				{
					customAlphaAnimation.ApplyAlpha(component5, t);
				}
			}
		}
		float num = BlickAnimation.SampleS(t);
		float x = BlickAnimation.SampleX(t);
		// Overlays are created only on the change to positive S: they cover every widget under the
		// chosen item plus each custom-animation widget.
		if (num > 0f && _blinkOverlay.Count == 0 && (bool)_uiAtlasHome)
		{
			UIWidget[] componentsInChildren3 = mysteryBoxItem.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in componentsInChildren3)
			{
				CreateBlinkOverlay(widget);
			}
			foreach (AnimationCurves customAnimation2 in CustomAnimations)
			{
				if ((bool)customAnimation2.affectedTransform)
				{
					UIWidget component6 = customAnimation2.affectedTransform.gameObject.GetComponent<UIWidget>();
					if ((bool)component6)
					{
						CreateBlinkOverlay(component6);
					}
				}
			}
		}
		else if (num <= 0f && _blinkOverlay.Count > 0)
		{
			foreach (UIAnimationShaderBlickEx item in _blinkOverlay)
			{
				if ((bool)item)
				{
					// Because ExecuteInEditMode runs Update in the editor, edit-time removal uses
					// DestroyImmediate, as deferred Destroy is for play mode.
					if (Application.isPlaying)
					{
						Object.Destroy(item);
					}
					else
					{
						Object.DestroyImmediate(item);
					}
				}
			}
			_blinkOverlay.Clear();
		}
		if (num > 0f)
		{
			UIAnimationShaderBlickEx.BlickLineC = x;
		}
	}
}
