using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Custom Stretch")]
public class UICustomStretch : MonoBehaviour
{
	public enum Style
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3,
	}

	/// <summary>
	/// Camera used to determine the anchor bounds. If none is specified, Camera.main is used instead.
	/// </summary>

	public Camera uiCamera;
	public UIWidget widgetContainer;
	public UIPanel panelContainer;
	public bool runOnlyOnce;
	public bool useAbsoluteOffset;
	public float offsetLeft = 0;
	public float offsetRight = 0;
	public float offsetUp = 0;
	public float offsetDown = 0;

	Transform mTrans;
	UIRoot mRoot;
	Animation mAnim;
	Rect mRect;

	UIWidget widget;

	/// <summary>
	/// Relative dimensions to set the scale to.
	/// </summary>

	public Vector2 relativeSize = Vector2.one;

	/// <summary>
	/// Why serialize, regenerted each time.
	/// Dictates which axis is immune to resizing if the widget is not a sprite.
	/// </summary>

	public Vector2 initialSize = Vector2.one;

	/// <summary>
	/// Stretching style.
	/// </summary>

	public Style style = Style.None;

	void Awake ()
	{
		mAnim = animation;
		mRect = new Rect();
		mTrans = transform;
		widget = null;
	}
	
	void Start ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		widget = gameObject.GetComponent<UIWidget>();
		Update();
	}
	
	void Update ()
	{
		// Skipped while an Animation plays, so it does not fight an animated scale.
		if (mAnim != null && mAnim.isPlaying) return;

		if (style != Style.None)
		{
			float adjustment = 1f;
			if (panelContainer != null)
			{
				if (panelContainer.clipping == UIDrawCall.Clipping.None)
				{
					// Panel has no clipping -- used the panel's viewable area as the anchor bounds
					mRect.xMin = -Screen.width * 0.5f;
					// An unclipped panel uses a screen-sized rectangle centred on the origin:
					// 1280x720 gives -640..640 by -360..360.
					mRect.yMin = -Screen.height * 0.5f;
					mRect.xMax = -mRect.xMin;
					mRect.yMax = -mRect.yMin;
				}
				else
				{
					// Panel has clipping -- use it as the anchor bounds
					Vector4 cr = panelContainer.clipRange;
					// clipRange holds the centre in x,y and the size in z,w. (0,0,400,300) gives a
					// corner at -200,-150.
					mRect.x = cr.x - (cr.z * 0.5f);
					mRect.y = cr.y - (cr.w * 0.5f);
					mRect.width = cr.z;
					mRect.height = cr.w;
				}
			}
			else if (widgetContainer != null)
			{
				Transform wt = widgetContainer.cachedTransform;
				Vector3 ws = wt.localScale;
				Vector3 wp = wt.localPosition;
				Vector3 ps = widgetContainer.relativeSize;
				Vector3 po = widgetContainer.pivotOffset;
				
				po.y--;
				po.x *= widgetContainer.relativeSize.x * ws.x;
				po.y *= widgetContainer.relativeSize.y * ws.y;

				mRect.x = wp.x + po.x;
				mRect.y = wp.y + po.y;
				// The size is the container's relative size times its local scale.
				mRect.width = ps.x * ws.x;
				mRect.height = ps.y * ws.y;
			}
			else if (uiCamera != null)
			{
				// No anchor found -- use camera dimensions
				mRect = uiCamera.pixelRect;
				// Only the camera case changes adjustment, so the rescale below runs only for
				// camera rectangles.
				if (mRoot != null) adjustment = mRoot.pixelSizeAdjustment;
			}
			else return;

			float x = mRect.width;
			float y = mRect.height;

			if (adjustment != 1f && y > 1f)
			{
				if (mRoot != null && y > 1f)
				{
					// Converts pixels to root units: a 1920x1080 camera with activeHeight 720
					// becomes 1280x720.
					float remainder = mRoot.activeHeight / y;
					x *= remainder;
					y *= remainder;
				}
			}

			// Calculate the new scale based on the relative size and the camera's dimensions
			Vector3 scale = mTrans.localScale;
			// Horizontal sets only x, Vertical only y, and Both sets both.
			if (!useAbsoluteOffset)
			{
				if (style != Style.Vertical)
					scale.x = relativeSize.x * x;
				if (style != Style.Horizontal) 
					scale.y = relativeSize.y * y;
			}
			else
			{
				if (style != Style.Vertical)
				{
					// The rectangle minus the offsets becomes the size, and the position then puts
					// the chosen edge at its offset.
					SetWidth(x - offsetLeft - offsetRight, ref scale);
					SetLocalX(x);
				}
				if (style != Style.Horizontal)
				{
					SetHeight(y - offsetUp - offsetDown, ref scale);
					SetLocalY(y);
				}
			}

			// Set the scale at the very end, in case something above actually fails.
			if (mTrans.localScale != scale) mTrans.localScale = scale;
			// Removal happens only in play mode, so in the editor the stretch keeps updating. It
			// is never reached with Style.None or when no rectangle source is found.
			if (runOnlyOnce && Application.isPlaying) Destroy(this);
		}
	}

	private void SetWidth(float width, ref Vector3 localScale)
	{
		// Labels keep their scale and take the width as lineWidth, rounded to whole units.
		UILabel lbl = widget as UILabel;
		if (lbl != null) lbl.lineWidth = Mathf.RoundToInt(width);
		else localScale.x = width;
	}

	private void SetHeight(float height, ref Vector3 localScale)
	{
		UILabel lbl = widget as UILabel;
		// For labels the height is taken as maxLineCount, rounded to a whole number.
		if (lbl != null) lbl.maxLineCount = Mathf.RoundToInt(height);
		else localScale.y = height;
	}

	/// <summary>
	/// Assumes the rectangle is centred on the parent origin and that Start has found the widget.
	/// Width 800 with offsetLeft 20 and a left pivot gives x -380.
	/// </summary>
	private void SetLocalX(float rectWidth)
	{
		switch (widget.pivot)
		{
			
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Left: 
			case UIWidget.Pivot.BottomLeft:
				
				Util.SetLocalX(mTrans, -rectWidth / 2 + offsetLeft);
				break;
			case UIWidget.Pivot.Top: 
			case UIWidget.Pivot.Center: 
			case UIWidget.Pivot.Bottom:
				
				Util.SetLocalX(mTrans, (offsetLeft - offsetRight) / 2);
				break;
			case UIWidget.Pivot.TopRight: 
			case UIWidget.Pivot.Right: 
			case UIWidget.Pivot.BottomRight:
				
				Util.SetLocalX(mTrans, rectWidth / 2 - offsetRight);
				break;
		}
	}
	/// <summary>
	/// Height 600 with offsetUp 10 and a top pivot gives y 290.
	/// </summary>
	private void SetLocalY(float rectHeight)
	{
		switch (widget.pivot)
		{
			
			case UIWidget.Pivot.TopLeft: 
			case UIWidget.Pivot.Top: 
			case UIWidget.Pivot.TopRight:
				
				Util.SetLocalY(mTrans, rectHeight / 2 - offsetUp);
				break;
			case UIWidget.Pivot.Left: 
			case UIWidget.Pivot.Center:
			case UIWidget.Pivot.Right:
				
				Util.SetLocalY(mTrans, (offsetDown - offsetUp) / 2);
				break;
			case UIWidget.Pivot.BottomLeft:
			case UIWidget.Pivot.Bottom:
			case UIWidget.Pivot.BottomRight:
				
				Util.SetLocalY(mTrans, -rectHeight / 2 + offsetDown);
				break;
		}
	}
}
