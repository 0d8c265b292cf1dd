using UnityEngine;

// An element of the mission HUD: it has a type (the HUD controller and the tutorial find elements by type) and a
// visibility (active, disabled or hidden) that shows or hides its widgets and colliders.
public class HUD_Element : MonoBehaviour
{
	protected EHUDElementType _type = EHUDElementType.NONE;
	protected UIPanel _panel;

	private EHUDElementState _visibleState = EHUDElementState.Active;
	private bool _stateSet;
	private bool _useDisabledMaterial;

	public EHUDElementType Type
	{
		get { return _type; }
	}

	// Set when the element needs the controller to apply its state again.
	public bool Dirty { get; set; }

	public virtual EHUDElementState Visibility
	{
		get { return GetVisibleState(); }
		set
		{
			if (!CheckNewVisibleState(value))
				return;
			SetEnable(value != EHUDElementState.Hidden);
			UseDisabledMaterial = value == EHUDElementState.Disabled;
			SaveVisibleState(value);
		}
	}

	// Disabled elements show greyed out.
	protected bool UseDisabledMaterial
	{
		get { return _useDisabledMaterial; }
		set
		{
			_useDisabledMaterial = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
				w.alpha = value ? 0.5f : 1f;
		}
	}

	protected virtual void Awake()
	{
		Create();
	}

	protected virtual void Start()
	{
		Init();
	}

	protected virtual void Create()
	{
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	// Whether the state differs from the one shown (always true before the first).
	protected bool CheckNewVisibleState(EHUDElementState state)
	{
		return !_stateSet || state != _visibleState;
	}

	protected EHUDElementState GetVisibleState()
	{
		return _visibleState;
	}

	protected void SaveVisibleState(EHUDElementState state)
	{
		_visibleState = state;
		_stateSet = true;
	}

	// Shows or hides the element's widgets and colliders (the object stays active).
	protected virtual void SetEnable(bool enable)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			w.enabled = enable;
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
			c.enabled = enable;
	}
}
