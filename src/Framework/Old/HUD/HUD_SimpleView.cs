/*
 * Base for HUD elements made of a UISprite with an optional frame animation. SetTimeAnimAndPlay
 * fits the animation's speed to a requested duration, and a coroutine keeps that speed scaled by
 * TimeManager.TimeScale while it plays. Hiding rewinds the animation to its first frame.
 */
using System.Collections;
using UnityEngine;

public class HUD_SimpleView : HUD_Element
{
	protected UISprite _sprite;

	private UISpriteAnimationCustom _spriteAnimation;

	private float _timeAnim;

	public void SetTimeAnimAndPlay(float timeAnim)
	{
		this._timeAnim = timeAnim;
		if (this._sprite == null)
		{
			return;
		}
		if (this._spriteAnimation == null || this._spriteAnimation.frames <= 0)
		{
			return;
		}
		if (this._timeAnim <= 0f)
		{
			return;
		}
		// Spreads the frames over the duration: 12 frames in 0.5 s give 24 fps, and at a time
		// scale of 0.5 CheckSpeed lowers that to 12.
		this._spriteAnimation.framesPerSecond = (float)this._spriteAnimation.frames / this._timeAnim;
		this._spriteAnimation.enabled = true;
		this._spriteAnimation.Reset();
		base.StartCoroutine(this.CheckSpeed());
	}

	private IEnumerator CheckSpeed()
	{
		while (this._spriteAnimation.isPlaying)
		{
			this._spriteAnimation.framesPerSecond = (float)this._spriteAnimation.frames / this._timeAnim * TimeManager.TimeScale;
			yield return null;
		}
		yield break;
	}

	protected override void Create()
	{
		base.Create();
		this._sprite = base.GetComponent<UISprite>();
		this._spriteAnimation = base.GetComponent<UISpriteAnimationCustom>();
		if (this._spriteAnimation != null)
		{
			this._spriteAnimation.Init();
		}
	}

	protected override void Init()
	{
		base.Init();
	}

	public override EHUDElementState Visibility
	{
		get
		{
			return base.GetVisibleState();
		}
		set
		{
			// A value rejected by CheckNewVisibleState changes nothing, not even the saved state.
			if (!base.CheckNewVisibleState(value))
			{
				return;
			}
			switch (value)
			{
			case EHUDElementState.Disabled:
				base.SetEnable(true);
				break;
			case EHUDElementState.Active:
				base.SetEnable(true);
				break;
			case EHUDElementState.Hidden:
				if (this._spriteAnimation != null)
				{
					this._spriteAnimation.SetFrame(0);
				}
				base.SetEnable(false);
				break;
			}
			base.SaveVisibleState(value);
		}
	}
}
