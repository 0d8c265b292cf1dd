using UnityEngine;

// The title of a popup (prefab "PopupTitle"): its label ("Label") over a plate.
public class UIPopupTitle : NUIElement
{
	private UILabel _label;

	public UILabel label
	{
		get { return GetComponent<UILabel>(ref _label, "Label"); }
	}

	public void SetText(string text)
	{
		label.text = text;
	}

	// The text at a font size (the label's scale).
	public void SetText(string text, float fontSize)
	{
		label.text = text;
		label.SetFontSize(fontSize);
	}

	public void SetAlpha(float alpha)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			w.alpha = alpha;
	}
}
