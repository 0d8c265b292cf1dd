using UnityEngine;

// The map scene's shared parts, found once: its UI camera (given to the NUI for the map's elements) and main camera.
public class MapComponents : MonoBehaviour
{
	public static MapComponents Instance { get; private set; }

	public UICamera mapUICamera { get; private set; }
	public Camera mapCamera { get; private set; }

	void Awake()
	{
		Instance = this;
		mapUICamera = GetComponentInChildren<UICamera>();
		mapCamera = GetComponentInChildren<Camera>();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
