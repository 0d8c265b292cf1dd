using UnityEngine;

/// <summary>
/// The region's story told once before its first mission: a header and a text, closed by a touch.
/// </summary>
public class StorylineTextWindow : StorylineWindow
{
    private UILabel _headerLabel;
    private UILabel _textLabel;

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

        GetComponent<UILabel>(ref _headerLabel, "HintCenter/HeaderLabel");
        GetComponent<UILabel>(ref _textLabel, "HintCenter/TextLabel");
    }

    public void SetTexts(string text, string header)
    {
        _textLabel.text = text;
        _headerLabel.text = header;
    }
}
