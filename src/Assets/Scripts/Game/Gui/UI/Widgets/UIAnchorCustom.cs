using UnityEngine;

// Keeps its object at a side or corner of the screen (plus a pixel offset), in the space of the UIRoot above it.
public class UIAnchorCustom : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 pixelOffset = Vector2.zero;

	// The fractions (0..1) of a rectangle's width and height at which a side lies.
	public static Vector2 GetSideFactor(Side side)
	{
		float fx = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f : side == Side.TopRight || side == Side.Right || side == Side.BottomRight ? 1f : 0.5f;
		float fy = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
		return new Vector2(fx, fy);
	}

	void Update()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null)
			return;
		float h = root.activeHeight;
		float w = h * Screen.width / Mathf.Max(1f, Screen.height);
		Vector2 f = GetSideFactor(side);
		Vector3 current = root.transform.InverseTransformPoint(transform.position);
		Vector3 wanted = new Vector3((f.x - 0.5f) * w + pixelOffset.x, (f.y - 0.5f) * h + pixelOffset.y, current.z);
		if (current != wanted)
			transform.position = root.transform.TransformPoint(wanted);
	}
}
