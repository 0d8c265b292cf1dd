/*
 * Animates the outline of a UILabel on the same object. On play it saves the label's effect style,
 * color and distance, then switches the style to an outline. Each update moves the outline
 * distance between `from` and `to` and reapplies effectColor. On stop all three saved values are
 * put back. Without a UILabel every step does nothing.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Label Outline")]
public class UIAnimationLabelOutline : UIAnimation
{
	public Vector2 from = Vector2.zero;
	public Vector2 to = Vector2.zero;
	public Color effectColor = Color.white;

	UILabel _label;
	UILabel.Effect _originalEffect;
	Color _originalEffectColor;
	Vector2 _originalEffectDistance;

	/// <summary>
	/// Sets only the end distance and the color, so `from` keeps its current value, which is zero
	/// unless changed in the inspector.
	/// </summary>
	public UIAnimationLabelOutline Setup(Vector2 to, Color effectColor, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.to = to;
		this.effectColor = effectColor;
		return Setup(delay, duration, easingType) as UIAnimationLabelOutline;
	}
	
	protected override void OnPlay()
	{
		_label = GetComponent<UILabel>();
		var label = _label;
		if (label != null)
		{
			// The originals are captured before the style is forced, which lets OnStop undo the
			// change.
			_originalEffect = label.effectStyle;
			_originalEffectColor = label.effectColor;
			_originalEffectDistance = label.effectDistance;
			label.effectStyle = UILabel.Effect.Outline;
		}
	}
	
	protected override void OnUpdate(float factor)
	{
		var label = _label;
		if (label != null)
		{
			// The distance is linear in factor: from (0,0) to (2,2) at factor 0.5 gives an outline
			// offset of (1,1).
			label.effectDistance = from * (1f - factor) + to * factor;
			label.effectColor = effectColor;
		}
	}
	
	protected override void OnStop()
	{
		var label = _label;
		if (label != null)
		{
			label.effectStyle = _originalEffect;
			label.effectColor = _originalEffectColor;
			label.effectDistance = _originalEffectDistance;
		}
	}
}
