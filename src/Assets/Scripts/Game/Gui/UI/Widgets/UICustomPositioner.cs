/*
 * Moves the object once to a screen point built from pixel offsets and relative factors. It
 * converts that point to world space through the UI camera for its layer. After the first move,
 * didIt stops all further updates.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Custom Positioner")]
public class UICustomPositioner : MonoBehaviour
{
	public float offsetLeft = 0;
	public float offsetRight = 0;
	public float offsetUp = 0;
	public float offsetDown = 0;
	public float offsetRelativeX = 0;
	public float offsetRelativeY = 0;
	public Camera uiCamera;

	Transform mTrans;
	int mLayer = 0;
	bool didIt;

	void Awake ()
	{
		mTrans = transform;
	}
	
	void Start ()
	{
		UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
		uiCamera = (cam != null) ? cam.cachedCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		Update();
	}
	
	void Update ()
	{
		if(didIt) return;
		// mLayer starts at 0, so for a layer-0 object the camera found in Start is kept.
		if (mLayer != gameObject.layer)
		{
			mLayer = gameObject.layer;
			UICamera cam = UICamera.FindCameraForLayer(mLayer);
			uiCamera = (cam != null) ? cam.cachedCamera : NGUITools.FindCameraForLayer(mLayer);
		}
		
		// With Screen.width 1000, offsetLeft 100, offsetRight 0 and offsetRelativeX 0.25, this
		// gives 500 + 50 + 900 * 0.25 = 775.
		var widthScreen = Screen.width * 0.5f + (offsetLeft - offsetRight) * 0.5f + (Screen.width - offsetLeft - offsetRight)  * offsetRelativeX;
		var heightScreen = Screen.height * 0.5f + (offsetDown - offsetUp) * 0.5f + (Screen.height - offsetUp - offsetDown) * offsetRelativeY;

		if (uiCamera != null)
		{
			// Keeps the current screen depth so the point converts back at the same distance; only
			// world x and z are written below.
			Vector3 pos = uiCamera.WorldToScreenPoint(mTrans.position);
			Vector3 currentPos = new Vector3(widthScreen, heightScreen, pos.z);
			Vector3 currentWorldVector = uiCamera.ScreenToWorldPoint(currentPos);
			mTrans.position = new Vector3(currentWorldVector.x, mTrans.position.y, currentWorldVector.z);
			// didIt is set only once a camera exists, so without one the move is retried every
			// frame.
			didIt = true;
		}
	}
}
