/*
 * Supplies the reflective field animation with a component-wise linear blend of two Vector3
 * values, with all three axes included.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Custom Field (Vector3)")]
public class UIAnimationCustomFieldVector3 : UIAnimationCustomField<Vector3>
{
	protected override Vector3 GetValue(Vector3 from, Vector3 to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}
}
