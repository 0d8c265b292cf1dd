/*
 * Blends two ints as floats and rounds the result for the reflective field animation, so 0 to 10
 * at factor 0.34 gives 3.4, stored as 3.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Custom Field (int)")]
public class UIAnimationCustomFieldInt : UIAnimationCustomField<int>
{
	protected override int GetValue(int from, int to, float factor)
	{
		return Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
