/*
 * Builds the UI lazily: the first read of NUIRoot.NUI instantiates the UIRoot prefab under the
 * singleton and caches its NUI component.
 */
using UnityEngine;

public class NUIRoot : SingletonSpawningMonoBehaviour<NUIRoot>
{
	private NUI _nui;

	public static NUI NUI
	{
		get
		{
			// While the cache is null, including when the prefab has no NUI, every read
			// instantiates again.
			if (SingletonSpawningMonoBehaviour<NUIRoot>.Instance._nui == null)
			{
				GameObject gameObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>("UIRoot");
				gameObject.transform.parent = SingletonSpawningMonoBehaviour<NUIRoot>.Instance.transform;
				gameObject.transform.localPosition = new Vector3(0f, 1000f, 0f);
				Util.RemoveClonePostfix(gameObject);
				SingletonSpawningMonoBehaviour<NUIRoot>.Instance._nui = gameObject.GetComponent<NUI>();
			}
			return SingletonSpawningMonoBehaviour<NUIRoot>.Instance._nui;
		}
	}
}
