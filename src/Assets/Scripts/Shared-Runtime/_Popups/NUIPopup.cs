/*
 * A base popup window that registers itself with the back-key stack when activated, fades in a
 * dark full-screen backdrop, and plays reusable alpha and scale intro animations. Subclasses tune
 * the backdrop darkness and animation length by overriding the two virtual getters. OnPress and
 * BackKeyPress share one path: look for a close control among the children, and if none handles
 * the press, close the popup directly.
 */
using System;


using UnityEngine;

/// <summary>
/// Automatically adds a full-screen faded background to NUIPopup objects.
/// 
/// When your NUIPopup object is played, this will:
///     1) Add a fading black background under it which fades alpha from 0 to -f darkeness where GetFadeAlpha() > 0.01f
///     2) Starts fading the alpha of this object from 0 -> 1 if Duration > 0f
/// </summary>
public abstract class NUIPopup : NUIWindow
{
	public bool closeOnTapOutsideOfWindow = true;
		
    public virtual float GetFadeAlpha() { return 0.6f; }
    public virtual float GetAnimationDuration() { return 0.3f; }

    public override DepthOrderPriority GetDepthOrderPriority() { return DepthOrderPriority.Popup; }
	
    private UIAnimationAlphaPanel _animAlpha;
    private UIAnimationScaleAbsolute _animScale;
	
    protected override void OnActivate()
    {
        BackKeyManager.Instance.AddToStack(gameObject);
        float alpha = GetFadeAlpha();
        // Values at or below 0.01 skip the backdrop; the default 0.6 fades to 60% black over half
        // the animation time, 0.15 s by default.
        if (alpha > 0.01f)
        {
            UITexture background = this.AttachPrefab<UITexture>("WhiteSprite", this.transform);
            background.color = new Color(0, 0, 0, 0);
            background.depth = -1;
            // 100 units larger than the screen so the edges stay covered; depth -1 draws it under
            // the popup's widgets.
            UIUtil.SetSize(background, UIUtil.ScreenWidth() + 100, UIUtil.ScreenHeight() + 100);
            Util.SetLocalZ(background.cachedTransform, 1);
            TweenAlpha.Begin(background.gameObject, GetAnimationDuration() / 2, alpha);
        }

        // A duration of zero or less skips both animations, so the popup shows at full size and
        // alpha at once.
        if (GetAnimationDuration() > 0f)
        {
            // Both animations are created once and kept, so activating the same popup again
            // replays them instead of adding more components.
            if (_animAlpha == null)
            {
                _animAlpha = gameObject.AddComponent<UIAnimationAlphaPanel>().Setup(0, 1, 0, GetAnimationDuration(), Interpolators.EasingType.Linear);
                _animAlpha.destroyOnFinish = false; // Reusable
            }
            _animAlpha.Play();
            
            if (_animScale == null)
            {
                _animScale = gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(0.01f, 1, 0, GetAnimationDuration(), Interpolators.EasingType.ExponentialOut);
                _animScale.destroyOnFinish = false; // Reusable
            }
            _animScale.Play();
        }

        AddBackgroundCollider();
    }

    /// <summary>
    /// Picks the child sprite with the largest localScale x times y, keeping the first found on
    /// ties, and gives it a unit BoxCollider in local space if it has none.
    /// </summary>
    private void AddBackgroundCollider()
    {
        UISprite[] spriteList = GetComponentsInChildren<UISprite>();
        float maxArea = float.MinValue;
        UISprite maxSprite = null;

        foreach(UISprite sprite in spriteList)
        {
            float area = sprite.transform.localScale.x * sprite.transform.localScale.y;
            if(area > maxArea)
            {
                maxArea = area;
                maxSprite = sprite;
            }
        }

        if(maxSprite && !maxSprite.collider)
        {
            BoxCollider collider = maxSprite.gameObject.AddComponent<BoxCollider>();
            collider.size = Vector3.one;
            collider.center = Vector3.zero;
        }
    }

	/// <summary>
	/// Release events are ignored. Search order: a UIButton named with "close", then a UIBaseButton
	/// named with "close" (or "continue" in MissionFinalPopup) using onPress before onClick; Close
	/// runs only if none of these fires.
	/// </summary>
	void OnPress(bool flag)
	{
		if (!closeOnTapOutsideOfWindow) return;
		
		if (flag) {
		    UIButton[] buttons = GetComponentsInChildren<UIButton>();
		    foreach(UIButton button in buttons)
			{
				if(button.name.ToLower().Contains("close"))
				{
			    	button.OnPress(true);
					return;
				}
			}
			UIBaseButton[] commonButtons = GetComponentsInChildren<UIBaseButton>();
		    foreach(UIBaseButton button in commonButtons)
			{
				if(button.name.ToLower().Contains("close") 
					||(this is MissionFinalPopup && button.name.ToLower().Contains("continue")))
				{
					// A matching button with neither handler is skipped and the search goes on.
					if(button.onPress != null)
					{
						button.onPress(true);
						return;
					}	
					else if(button.onClick != null)
					{
						button.onClick();
						return;
					}
				}
			}
			Close();
		}
	}

    /// <summary>
    /// Forces the flag on so the back key closes even popups that ignore outside taps; the flag
    /// stays on afterwards.
    /// </summary>
    public void BackKeyPress()
    {
        closeOnTapOutsideOfWindow = true;
        OnPress(true);
    }	
}
