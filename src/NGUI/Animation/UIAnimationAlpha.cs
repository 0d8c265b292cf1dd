using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Alpha")]
public class UIAnimationAlpha : UIAnimation
{
	public float from = 0f;
	public float to = 1f;
	public bool animateChildren;
	public bool includeInactive;
	public bool multiplyOriginal;

	List<UIWidget> _added = new List<UIWidget>();
	List<UIWidget> _widgets = new List<UIWidget>();
	List<float> _originals = new List<float>();

	public UIAnimationAlpha Setup(float from, float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationAlpha;
	}

	public void AddWidget(UIWidget widget)
	{
		if (widget != null && !_added.Contains(widget))
			_added.Add(widget);
	}

	protected override void OnPlay()
	{
		_widgets.Clear();
		_originals.Clear();
		if (_added.Count > 0)
			_widgets.AddRange(_added);
		else if (animateChildren)
			_widgets.AddRange(GetComponentsInChildren<UIWidget>(includeInactive));
		else
			_widgets.AddRange(GetComponents<UIWidget>());
		foreach (UIWidget w in _widgets)
			_originals.Add(w.alpha);
	}

	protected override void OnUpdate(float factor)
	{
		float a = from * (1f - factor) + to * factor;
		for (int i = 0; i < _widgets.Count; i++)
		{
			if (_widgets[i] != null)
				_widgets[i].alpha = multiplyOriginal ? a * _originals[i] : a;
		}
	}
}
