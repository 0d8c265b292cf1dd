/*
 * Supplies the reflective field animation with a plain linear blend of two floats, so 0 to 10 at
 * factor 0.3 gives 3.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Custom Field (float)")]
public class UIAnimationCustomFieldFloat : UIAnimationCustomField<float>
{
	protected override float GetValue(float from, float to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}
}
