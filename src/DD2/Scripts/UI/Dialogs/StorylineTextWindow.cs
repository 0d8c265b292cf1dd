using UnityEngine;

// The story of a region told before its first mission: a header ("Header") and a text ("Text"); a tap closes it.
public class StorylineTextWindow : StorylineWindow
{
	private UILabel _header;
	private UILabel _text;

	public static StorylineTextWindow Open()
	{
		return NUIWindow.Open<StorylineTextWindow>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<StorylineTextWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		GetComponent(ref _header, "Header");
		GetComponent(ref _text, "Text");
	}

	public void SetTexts(string text, string header)
	{
		_text.text = text;
		_header.text = header;
	}
}
