/*
 * Fades a window-covering UITexture in or out using a UIAnimationAlpha that Awake finds or adds on
 * it. Fade sets the direction, duration and tint, then plays the animation. When the animation
 * finishes, OnFinish closes the window after a fade-out and then raises onFadeComplete. The
 * direction is read back from the animation's target alpha, so Awake must run before any query.
 */
using UnityEngine;
using System;

public class FaderWindow : NUIWindow
{	
	public enum State { FadeIn, FadeOut }

	public event Action<State> onFadeComplete = null;
	
	UIAnimationAlpha _animationAlpha = null;
	
	public bool IsFadingIn ()
	{
		// Only the target alpha records the direction: 1 means fading in and 0 means fading out.
		return _animationAlpha.to > .9f;
	}
	
	public bool IsFadingOut ()
	{
		return !IsFadingIn();
	}
	
	public bool IsFading ()
	{
		return _animationAlpha.isPlaying;
	}
	
	public float fadeProgress
	{
		get { return _animationAlpha.factor; }
	}

	public static FaderWindow Open()
	{
		return Open<FaderWindow>();
	}

	public override DepthOrderPriority GetDepthOrderPriority()
	{
		return BootWindow.Exists ? DepthOrderPriority.EventOverlay : DepthOrderPriority.TopOverlay;
	}

	// Awake is called when the script instance is being loaded.
	void Awake ()
	{
		_animationAlpha = Util.GetOrAddComponent<UIAnimationAlpha>(GetComponentInChildren<UITexture>().gameObject);
		_animationAlpha.onFinish += OnFinish;
		// The animation is kept after it finishes, so each later fade reuses the same one.
		_animationAlpha.destroyOnFinish = false;
	}
	
	void OnFinish()
	{
		// The window closes before the event fires, and the state passed to listeners is read
		// again after the close.
		if(IsFadingOut())
			Close();
		
		if(onFadeComplete != null)
			onFadeComplete(IsFadingOut() ? State.FadeOut : State.FadeIn);
	}
	
	/// <summary>
	/// 서서히 흐려지다가 사라진다.
	/// </summary>
	public void FadeOut(float fadeTime)
	{
		Fade(false, fadeTime, Color.black);
	}
	
	/// <summary>
	/// 서서히 흐려지다가 사라진다.
	/// </summary>
	public void FadeOut(float fadeTime, Color color)
	{
		Fade(false, fadeTime, color);
	}

	public void FadeIn(float fadeTime, Color color)
	{
		Fade(true, fadeTime, color);
	}
	
	/// <summary>
	/// 서서히 나타난다.
	/// </summary>
	public void FadeIn(float fadeTime)
	{
		Fade(true, fadeTime, Color.black);
	}
	
	/// <summary>
	/// 페이드 처리
	/// </summary>
	private void Fade(bool fadeIn, float duration, Color color)
	{
		_animationAlpha.duration 	= duration;
		_animationAlpha.from 		= fadeIn ? 0 : 1;
		_animationAlpha.to 			= fadeIn ? 1 : 0;
		UITexture texture			= GetComponentInChildren<UITexture>();
		// Only the RGB is replaced; the current alpha stays until the animation writes it.
		texture.color				= new Color(color.r, color.g, color.b, texture.color.a);
		_animationAlpha.Play();

		// The collider is enabled only for a fade-in.
		collider.enabled			= fadeIn;
		
		RefreshPanel();
	}
}
