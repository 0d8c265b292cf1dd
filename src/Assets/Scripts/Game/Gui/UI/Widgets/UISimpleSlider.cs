using System;
using UnityEngine;

// A slider over a bar (prefab "SettingStarSlider"): the sprite "Bar" fills to the value and the arrow "Arrow" stands at
// its end; a tap on the bar or on one of its steps (the children of "Steps", in order) sets the value there.
public class UISimpleSlider : MonoBehaviour
{
	public Vector3 arrowOffset = Vector3.zero;
	public float width = 400f;
	public Action<float> onValueChanged;

	private float _progressValue;
	private UISprite _bar;
	private Transform _arrow;

	public float progressValue
	{
		get { return _progressValue; }
		set
		{
			_progressValue = Mathf.Clamp01(value);
			UpdateState();
			if (onValueChanged != null)
				onValueChanged(_progressValue);
		}
	}

	void Awake()
	{
		Transform bar = transform.Find("Bar");
		if (bar != null)
			_bar = bar.GetComponent<UISprite>();
		_arrow = transform.Find("Arrow");
		Transform steps = transform.Find("Steps");
		if (steps != null)
		{
			for (int i = 0; i < steps.childCount; i++)
			{
				float value = (i + 1f) / steps.childCount;
				UIEventListener.Get(steps.GetChild(i).gameObject).onClick = delegate(GameObject go) { progressValue = value; };
			}
		}
		UpdateState();
	}

	// A tap on the slider itself: the value where the finger is along the bar.
	void OnPress(bool pressed)
	{
		if (!pressed || UICamera.currentTouch == null)
			return;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float k = root != null ? (float)root.activeHeight / Mathf.Max(1, Screen.height) : 1f;
		Vector3 local = transform.InverseTransformPoint(root != null ? root.transform.TransformPoint(new Vector3((UICamera.currentTouch.pos.x - Screen.width * 0.5f) * k, 0f, 0f)) : Vector3.zero);
		progressValue = width > 0f ? local.x / width : 0f;
	}

	void UpdateState()
	{
		if (_bar != null)
			_bar.fillAmount = _progressValue;
		if (_arrow != null)
			_arrow.localPosition = new Vector3(_progressValue * width, 0f, 0f) + arrowOffset;
	}
}
