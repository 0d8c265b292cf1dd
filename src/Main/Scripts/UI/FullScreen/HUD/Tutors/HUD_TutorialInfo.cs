using System;
using UnityEngine;

// The tutorial's (and the storyline's) speech plate: the speaker's portrait ("Speaker<id>" children), the text
// ("Text", shown at once or printed by a typewriter), and a "tap anywhere" hint; a tap closes it once printed.
public class HUD_TutorialInfo : HUD_Element
{
	private UITypewriterLabel _textLabel;
	private Transform _tapAnywhere;
	private Action _onClose;
	private bool _tapAnywhereToClose;

	public UITypewriterLabel TextLabel
	{
		get
		{
			if (_textLabel == null)
			{
				Transform t = transform.Find("Text");
				GameObject go = t != null ? t.gameObject : gameObject;
				_textLabel = go.GetComponent<UITypewriterLabel>();
				if (_textLabel == null)
					_textLabel = go.AddComponent<UITypewriterLabel>();
			}
			return _textLabel;
		}
	}

	protected override void Create()
	{
		_type = EHUDElementType.TUTORIAL_TEXT;
		_tapAnywhere = transform.Find("TapAnywhere");
		base.Create();
	}

	// Shows the plate of the speaker with the message.
	public void ShowMessage(string message, Action onClose, bool tapAnywhere, int speakerId)
	{
		ShowMessage(message, onClose, tapAnywhere, speakerId, transform.localPosition.y);
	}

	public void ShowMessage(string message, Action onClose, bool tapAnywhere, string speakerId)
	{
		ShowMessage(message, onClose, tapAnywhere, speakerId, transform.localPosition.y);
	}

	public void ShowMessage(string message, Action onClose, bool tapAnywhere, int speakerId, float plateY)
	{
		ShowMessage(message, onClose, tapAnywhere, speakerId.ToString(), plateY);
	}

	public void ShowMessage(string message, Action onClose, bool tapAnywhere, string speakerId, float plateY)
	{
		gameObject.SetActive(true);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, plateY, p.z);
		TextLabel.SetText(message);
		_onClose = onClose;
		_tapAnywhereToClose = tapAnywhere;
		if (_tapAnywhere != null)
			_tapAnywhere.gameObject.SetActive(tapAnywhere);
		foreach (Transform child in transform)
		{
			if (child.name.StartsWith("Speaker"))
				child.gameObject.SetActive(child.name == "Speaker" + speakerId);
		}
		SetAppearPart(1f);
	}

	// Shows the plate and prints the message.
	public void ShowTypewritingMessage(string message, Action onClose, bool tapAnywhere, int speakerId, float plateY)
	{
		ShowMessage(string.Empty, onClose, tapAnywhere, speakerId, plateY);
		TextLabel.ShowText(message, null);
	}

	// How far the plate has appeared (0 hidden .. 1 shown).
	public void SetAppearPart(float part)
	{
		part = Mathf.Clamp01(part);
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			w.alpha = part;
	}

	void OnClick()
	{
		if (TextLabel.StopPrinting() || !_tapAnywhereToClose)
			return;
		gameObject.SetActive(false);
		Action done = _onClose;
		_onClose = null;
		if (done != null)
			done();
	}
}
