using UnityEngine;

// A HUD button with two texts: the first ("FirstText", e.g. how many are left) and the second ("SecondText", e.g. the
// time left of a powerup, its second part after a colon).
public class HUD_ComplexButton : HUD_SimpleButton
{
	private UILabel _firstText;
	private UILabel _secondText;
	private string _secondFirstPart = string.Empty;

	protected override void Create()
	{
		_firstText = FindLabel("FirstText");
		_secondText = FindLabel("SecondText");
		base.Create();
	}

	UILabel FindLabel(string path)
	{
		Transform t = transform.Find(path);
		return t != null ? t.GetComponent<UILabel>() : null;
	}

	public void SetFirstText(string text)
	{
		if (_firstText != null)
			_firstText.text = text;
	}

	public void SetSecondText(string text)
	{
		_secondFirstPart = text;
		if (_secondText != null)
			_secondText.text = text;
	}

	public void SetSecondTextSecondPart(string text)
	{
		if (_secondText != null)
			_secondText.text = string.IsNullOrEmpty(_secondFirstPart) ? text : _secondFirstPart + ":" + text;
	}

	public void SetEnableFirstText(bool enable)
	{
		if (_firstText != null)
			_firstText.enabled = enable;
	}

	public void SetEnableSecondText(bool enable)
	{
		if (_secondText != null)
			_secondText.enabled = enable;
	}
}
