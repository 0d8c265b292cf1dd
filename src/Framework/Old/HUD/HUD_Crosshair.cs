/*
 * Places four crosshair arms around their authored positions and tints every part. Create finds
 * the Left, Right, Top, Bottom and Dot children and records the arms' starting local positions.
 * SetParams then offsets each arm from that start and shows or hides the dot, and SetColor tints
 * each part's mesh material.
 */
using UnityEngine;

public class HUD_Crosshair : HUD_SimpleView
{
	private Transform _left;

	private Transform _right;

	private Transform _top;

	private Transform _bottom;

	private Transform _dot;

	private Vector3 _leftPos;

	private Vector3 _rightPos;

	private Vector3 _topPos;

	private Vector3 _bottomPos;

	/// <summary>
	/// Scale for SetParams offsets: x and y are multiplied by 10 and z is kept, so an offset of (0,
	/// -1.5, 0) moves an arm 15 units down from its recorded start.
	/// </summary>
	private Vector3 _coef = new Vector3(10f, 10f, 1f);

	protected override void Create()
	{
		this._type = EHUDElementType.CROSSHAIR;
		// Create reads the four arms' localPosition straight away, so those children must exist.
		// Dot is only null-checked later.
		this._left = Utils.FindTransform(base.transform, "Left");
		this._leftPos = this._left.localPosition;
		this._right = Utils.FindTransform(base.transform, "Right");
		this._rightPos = this._right.localPosition;
		this._top = Utils.FindTransform(base.transform, "Top");
		this._topPos = this._top.localPosition;
		this._bottom = Utils.FindTransform(base.transform, "Bottom");
		this._bottomPos = this._bottom.localPosition;
		this._dot = Utils.FindTransform(base.transform, "Dot");
		base.Create();
	}

	private void SetColor(Transform tr, Color color)
	{
		if (tr == null)
		{
			return;
		}
		MeshRenderer component = tr.GetComponent<MeshRenderer>();
		if (component == null || component.material == null)
		{
			return;
		}
		component.material.color = color;
	}

	public void SetColor(Color color)
	{
		this.SetColor(this._left, color);
		this.SetColor(this._right, color);
		this.SetColor(this._bottom, color);
		this.SetColor(this._top, color);
		this.SetColor(this._dot, color);
	}

	/// <summary>
	/// Offsets are added to the positions recorded in Create, not to the current ones, so repeated
	/// calls with the same values leave the arms in place.
	/// </summary>
	public void SetParams(Vector3 bottomPos, Vector3 topPos, Vector3 leftPos, Vector3 rightPos, bool hideDot)
	{
		if (this._bottom)
		{
			this._bottom.localPosition = this._bottomPos + Vector3.Scale(bottomPos, this._coef);
		}
		if (this._top)
		{
			this._top.localPosition = this._topPos + Vector3.Scale(topPos, this._coef);
		}
		if (this._left)
		{
			this._left.localPosition = this._leftPos + Vector3.Scale(leftPos, this._coef);
		}
		if (this._right)
		{
			this._right.localPosition = this._rightPos + Vector3.Scale(rightPos, this._coef);
		}
		if (this._dot)
		{
			this._dot.gameObject.SetActive(!hideDot);
		}
	}
}
