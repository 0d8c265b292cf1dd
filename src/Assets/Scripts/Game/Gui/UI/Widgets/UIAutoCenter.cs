/*
 * Every frame, in edit mode too, shrinks the object evenly so that its widget bounds fit maxWidth
 * and maxHeight. On the chosen axes it then moves the object so the bounds centre lands on the
 * parent's origin.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UIAutoCenter : MonoBehaviour
{
	public bool vertical	= false;
	public bool horisontal	= true;
	public int maxWidth		= 0;
	public int maxHeight	= 0;

	//====================
	protected virtual void Update()
	{
		var bounds	= NGUIMath.CalculateRelativeWidgetBounds(transform);
		var scale	= Vector3.one;

		if (maxWidth > 0 && bounds.size.x > maxWidth)
			scale.x = maxWidth / bounds.size.x;

		if (maxHeight > 0 && bounds.size.y > maxHeight)
			scale.y = maxHeight / bounds.size.y;

		// Both factors start at 1, so the scale never grows. Example: bounds 200x50 with maxWidth
		// 100 and maxHeight 0 give 0.5 and 1, and both axes become 0.5.
		scale.x = scale.y = Mathf.Min(scale.x, scale.y);
		scale.z	= transform.localScale.z;
		transform.localScale = scale;

		var pos	= transform.localPosition;

		if (horisontal)
			pos.x = -bounds.center.x * scale.x;
        
        if (vertical)
			pos.y = -bounds.center.y * scale.y;

		if (horisontal || vertical)
			transform.localPosition = pos;
	}
}
