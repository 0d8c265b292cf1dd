using UnityEngine;

// A HUD button: its UI button's presses go to the game as input (GameInput's InputButtonDown/Up messages), and a finger
// dragged on it as InputButtonDrag [button, delta] (the aiming that HUDRoot takes).
public class HUD_SimpleButton : HUD_Element
{
	public GameInput.Buttons inputButton;

	private UIBaseButton _button;
	private bool _pressed;

	public UIBaseButton Button
	{
		get
		{
			if (_button == null)
			{
				_button = GetComponent<UIBaseButton>();
				if (_button == null)
					_button = gameObject.AddComponent<UIBaseButton>();
			}
			return _button;
		}
	}

	protected override void Create()
	{
		base.Create();
		Button.onPress += Button_Press;
	}

	protected virtual void Button_Press(bool pressed)
	{
		if (_pressed == pressed)
			return;
		_pressed = pressed;
		GameMessenger.Send(pressed ? GameMessenger.Messages.InputButtonDown : GameMessenger.Messages.InputButtonUp, inputButton);
	}

	private void OnDrag(Vector2 delta)
	{
		GameMessenger.Send(GameMessenger.Messages.InputButtonDrag, new object[] { inputButton, delta });
	}

	// Releases the button if it is held (when it gets hidden or disabled).
	public void SendMessageButtonUp()
	{
		if (_pressed)
			Button_Press(false);
	}
}
