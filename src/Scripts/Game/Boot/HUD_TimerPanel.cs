/*
 * Shows a countdown either as mm:ss.f text or as a triangle sprite whose fill tracks the remaining
 * fraction, with a yellow and a red sprite pair. Awake finds the child components, hides
 * everything and selects the yellow pair as current. SetTimerFlashing swaps to the red pair and
 * starts ping-pong alpha tweens. SetTime and Hide act on whichever pair is current.
 */
using System;
using Zenmetor.Localization;
using UnityEngine;

public class HUD_TimerPanel : HUD_SimpleView
{
	private UILabel _spriteText;

	private UISprite _triangle;

	private UISprite _triangleBack;

	private UISprite _triangleYellow;

	private UISprite _triangleRed;

	private UISprite _triangleBackYellow;

	private UISprite _triangleBackRed;

	private bool _timerFlashing;

	private Color _textColor = Color.white;

	private Color _textFlashingColor = Color.red;

	private TweenAlpha _triangleRedTween;

	private void Awake()
	{
	    Util.GetComponent<UILabel>(this, ref this._spriteText, "text");
	    Util.GetComponent<UISprite>(this, ref this._triangleYellow, "triangleYellow");
	    Util.GetComponent<UISprite>(this, ref this._triangleRed, "triangleRed");
	    Util.GetComponent<UISprite>(this, ref this._triangleBackYellow, "triangleBackYellow");
	    Util.GetComponent<UISprite>(this, ref this._triangleBackRed, "triangleBackRed");
	    this._spriteText.enabled = false;
	    this._triangleYellow.enabled = false;
	    this._triangleBackYellow.enabled = false;
	    this._timerFlashing = false;
	    this._spriteText.color = this._textColor;
	    this._triangle = this._triangleYellow;
	    this._triangleBack = this._triangleBackYellow;
	    this._triangleRed.enabled = false;
	    this._triangleBackRed.enabled = false;
	}

	public void SetTimerFlashing(bool timerFlashing)
	{
	    if (this._timerFlashing != timerFlashing)
	    {
	        this._timerFlashing = timerFlashing;
	        // Tween duration is 0.5 s while flashing and 0 otherwise. CreateTweenAlpha disables a
	        // zero-duration tween, so turning flashing off stops the pulsing.
	        float num = (!this._timerFlashing ? 0f : 0.5f);
	        this._spriteText.color = (!this._timerFlashing ? this._textColor : this._textFlashingColor);
	        this.CreateTweenAlpha(this._spriteText.gameObject, num, 1f);
	        this._triangleRedTween = this.CreateTweenAlpha(this._triangleRed.gameObject, num, 1f);
	        this._triangleRed.enabled = this._timerFlashing;
	        this._triangleBackRed.enabled = this._timerFlashing;
	        this._triangleYellow.enabled = !this._timerFlashing;
	        this._triangleBackYellow.enabled = !this._timerFlashing;
	        this._triangle = (!this._timerFlashing ? this._triangleYellow : this._triangleRed);
	        this._triangleBack = (!this._timerFlashing ? this._triangleBackYellow : this._triangleBackRed);
	        this._triangleRedTween.enabled = this._triangleRed.enabled;
	    }
	}

	/// <summary>
	/// TweenAlpha.Begin is followed by overriding the range to 0..1 in ping-pong style.
	/// ignoreTimeScale keeps it pulsing when the time scale is 0, and alpha is reset to 1 so the
	/// element starts fully visible.
	/// </summary>
	private TweenAlpha CreateTweenAlpha(GameObject go, float duration, float alpha)
	{
	    TweenAlpha tweenAlpha = TweenAlpha.Begin(go, duration, alpha);
	    tweenAlpha.from = 0f;
	    tweenAlpha.to = 1f;
	    tweenAlpha.style = UITweener.Style.PingPong;
	    tweenAlpha.ignoreTimeScale = true;
	    tweenAlpha.enabled = duration > 0f;
	    tweenAlpha.alpha = 1f;
	    return tweenAlpha;
	}

	public void Hide()
	{
	    this._spriteText.enabled = false;
	    this._triangle.enabled = false;
	    this._triangleBack.enabled = false;
	}

	/// <summary>
	/// Returns at once if Awake found no label.
	/// </summary>
	public void SetTime(float currentTime, float totalTime, bool useSprite)
	{
	    if (this._spriteText == null)
	    {
	        return;
	    }
	    if (currentTime > 0f && !useSprite)
	    {
	        float seconds = Mathf.Max(0f, currentTime);
	        // 7.25 seconds becomes 72,500,000 ticks and formats as "00:07.2", since f truncates to
	        // tenths. Whole hours fall outside mm, so 3725 seconds shows "02:05.0".
	        this._spriteText.text = Strings.GetStringFormat("{0}", new DateTime(TimeSpan.FromSeconds((double)seconds).Ticks).ToString("mm:ss.f"));
	    }
	    this._spriteText.enabled = (currentTime > 0f && !useSprite);
	    if (useSprite)
	    {
	        // Fill is the remaining fraction: 3 of 12 seconds gives 0.25.
	        this._triangle.fillAmount = currentTime / totalTime;
	    }
	    // Text shows only for a positive time outside sprite mode, while the current sprite pair
	    // shows only in sprite mode.
	    this._triangle.enabled = useSprite;
	    this._triangleBack.enabled = useSprite;
	}
}
