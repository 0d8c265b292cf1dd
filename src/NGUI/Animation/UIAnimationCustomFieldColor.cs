/*
 * Supplies the reflective field animation with a per-channel color blend, alpha included, running
 * from `from` at 0 to `to` at 1.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Custom Field (Color)")]
public class UIAnimationCustomFieldColor : UIAnimationCustomField<Color>
{
	protected override Color GetValue(Color from, Color to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}
}
