using UnityEngine;

// A scrolled list (prefab "SimpleScroll"): a clipped panel ("Panel", with the draggable panel) holding the items
// ("Panel/Items"), and a collider ("Input") that takes the drags.
public class UIScrollController : MonoBehaviour
{
	private UIPanel _panel;
	private UIDraggablePanel _draggablePanel;
	private BoxCollider _inputCollider;
	private Transform _items;

	public UIPanel panel
	{
		get { if (_panel == null) _panel = GetComponentInChildren<UIPanel>(true); return _panel; }
	}

	public UIDraggablePanel draggablePanel
	{
		get { if (_draggablePanel == null) _draggablePanel = GetComponentInChildren<UIDraggablePanel>(true); return _draggablePanel; }
	}

	public BoxCollider inputCollider
	{
		get { if (_inputCollider == null) _inputCollider = GetComponentInChildren<BoxCollider>(true); return _inputCollider; }
	}

	public Transform items
	{
		get
		{
			if (_items == null)
			{
				Transform panelTransform = panel != null ? panel.transform : transform;
				_items = panelTransform.Find("Items");
				if (_items == null)
				{
					_items = new GameObject("Items").transform;
					_items.SetParent(panelTransform, false);
				}
			}
			return _items;
		}
	}
}
