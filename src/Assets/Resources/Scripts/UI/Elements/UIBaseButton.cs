using System;
using UnityEngine;

// A button of the NUI: the UI camera sends it OnPress/OnClick/OnHover; it shrinks a little while pressed, plays its
// sound on a click and calls its handlers, unless it is disabled.
public class UIBaseButton : NUIElement
{
	public Action onClick;
	public Action<bool> onPress;
	public Action<bool> onHover;
	public string pressSound = SoundManager.SOUND_PROCEED_BUTTON_CLICK;
	public float pressedScale = 0.95f;

	private bool _isPressed;
	private bool _isDisabled;
	private BoxCollider _boxCollider;
	public Vector3 _originalScale = Vector3.one;

	public bool isPressed
	{
		get { return _isPressed; }
	}

	public bool isDisabled
	{
		get { return _isDisabled; }
		set
		{
			if (_isDisabled == value)
				return;
			_isDisabled = value;
			if (value && _isPressed)
				SetPressed(false);
			OnDisabled(value);
		}
	}

	public BoxCollider boxCollider
	{
		get
		{
			if (_boxCollider == null)
				_boxCollider = GetComponent<BoxCollider>();
			return _boxCollider;
		}
	}

	protected virtual void Awake()
	{
		_originalScale = cachedTransform.localScale;
	}

	// Takes the present scale as the one the button returns to when released.
	public void ResetOriginalScale()
	{
		_originalScale = cachedTransform.localScale;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (_isDisabled && isPressed)
			return;
		SetPressed(isPressed);
		if (onPress != null)
			onPress(isPressed);
	}

	private void SetPressed(bool pressed)
	{
		_isPressed = pressed;
		cachedTransform.localScale = pressed ? _originalScale * pressedScale : _originalScale;
	}

	protected virtual void OnClick()
	{
		if (_isDisabled)
			return;
		if (!string.IsNullOrEmpty(pressSound) && SoundManager.Exists)
			SoundManager.Instance.PlaySound(pressSound);
		if (onClick != null)
			onClick();
	}

	protected virtual void OnHover(bool isOver)
	{
		if (onHover != null)
			onHover(isOver);
	}

	protected virtual void OnDisabled(bool disabled)
	{
	}

	protected override void OnDeactivate()
	{
		if (_isPressed)
			SetPressed(false);
		base.OnDeactivate();
	}
}
