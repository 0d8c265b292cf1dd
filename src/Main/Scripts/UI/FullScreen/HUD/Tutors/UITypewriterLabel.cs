using System;
using UnityEngine;

// A label that prints its text a character at a time (charsPerSecond); StopPrinting shows the rest at once.
public class UITypewriterLabel : MonoBehaviour
{
	public float charsPerSecond = 40f;

	private UILabel _label;
	private string _text = string.Empty;
	private float _shown;
	private bool _printing;
	private Action _onFinished;

	public UILabel label
	{
		get
		{
			if (_label == null)
				_label = GetComponent<UILabel>();
			return _label;
		}
	}

	public bool IsPrinting()
	{
		return _printing;
	}

	public void ShowText(string text, Action onFinished)
	{
		_text = text ?? string.Empty;
		_shown = 0f;
		_onFinished = onFinished;
		_printing = _text.Length > 0;
		label.text = string.Empty;
		if (!_printing)
			Finish();
	}

	// Shows the text at once.
	public void SetText(string text)
	{
		_text = text ?? string.Empty;
		_printing = false;
		_onFinished = null;
		label.text = _text;
	}

	// Shows the whole text if it is still printing; tells whether it was.
	public bool StopPrinting()
	{
		if (!_printing)
			return false;
		Finish();
		return true;
	}

	void Update()
	{
		if (!_printing)
			return;
		_shown += charsPerSecond * TimeManager.GetUIAnimationDeltaTime(true);
		int count = Mathf.Min(_text.Length, Mathf.FloorToInt(_shown));
		label.text = _text.Substring(0, count);
		if (count >= _text.Length)
			Finish();
	}

	void Finish()
	{
		_printing = false;
		label.text = _text;
		Action done = _onFinished;
		_onFinished = null;
		if (done != null)
			done();
	}
}
