using UnityEngine;

// A bar over a back: the bar sprite ("Bar") is as wide as the progress (0..1) of the back's width.
public class UIProgressBarWithBack : MonoBehaviour
{
	public UISprite bar;
	public UISprite back;

	private float _progressValue;
	private float _barMaxWidth;

	public float barMaxWidth
	{
		get { return _barMaxWidth; }
	}

	public float progressValue
	{
		get { return _progressValue; }
		set
		{
			_progressValue = Mathf.Clamp01(value);
			UpdateState();
		}
	}

	protected virtual void Awake()
	{
		if (bar == null)
		{
			Transform t = transform.Find("Bar");
			if (t != null)
				bar = t.GetComponent<UISprite>();
		}
		if (back == null)
		{
			Transform t = transform.Find("Back");
			if (t != null)
				back = t.GetComponent<UISprite>();
		}
		_barMaxWidth = back != null ? back.GetWidth() : bar != null ? bar.GetWidth() : 0f;
		UpdateState();
	}

	public virtual float GetBarWidth()
	{
		return _barMaxWidth * _progressValue;
	}

	protected virtual void UpdateState()
	{
		if (bar != null)
			bar.SetWidth(GetBarWidth());
	}

	public void SetAlpha(float alpha)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			w.alpha = alpha;
	}
}
