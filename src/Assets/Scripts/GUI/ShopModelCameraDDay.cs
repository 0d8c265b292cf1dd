using UnityEngine;

// The camera of a shop item's 3D preview prefab: it renders its model (a child, or the model set on it) into the
// shop image's texture, over a background that the image may drop, and turns the model on drags.
public class ShopModelCameraDDay : MonoBehaviour
{
	public GameObject model;
	public Transform background;

	private int _savedCullingMask;
	private bool _layersOverridden;

	public void DestroyBackground()
	{
		if (background != null)
		{
			Destroy(background.gameObject);
			background = null;
		}
	}

	// Renders the layer "include" instead of "exclude" until RestoreLayers.
	public void OverrideLayers(int exclude, int include)
	{
		Camera modelCamera = camera;
		if (modelCamera == null)
		{
			return;
		}
		if (!_layersOverridden)
		{
			_savedCullingMask = modelCamera.cullingMask;
			_layersOverridden = true;
		}
		modelCamera.cullingMask = (modelCamera.cullingMask & ~(1 << exclude)) | (1 << include);
	}

	public void RestoreLayers()
	{
		if (_layersOverridden && camera != null)
		{
			camera.cullingMask = _savedCullingMask;
			_layersOverridden = false;
		}
	}

	public void Render()
	{
		if (camera != null)
		{
			camera.Render();
		}
	}

	public void RotateModel(float angle, bool aroundUp)
	{
		if (model != null)
		{
			model.transform.Rotate(aroundUp ? Vector3.up : Vector3.right, angle, Space.World);
		}
	}
}
