using System;
using UnityEngine;

// An on/off switch (prefab "SettingToggle"): a tap flips it; "On" and "Off" show its state.
public class UISettingsToggle : MonoBehaviour
{
	public Action<bool> onValueChanged;

	private bool _toggle;

	public bool toggle
	{
		get { return _toggle; }
		set
		{
			_toggle = value;
			UpdateState();
		}
	}

	void Awake()
	{
		UpdateState();
	}

	void OnClick()
	{
		toggle = !_toggle;
		if (onValueChanged != null)
			onValueChanged(_toggle);
	}

	void UpdateState()
	{
		Transform on = transform.Find("On");
		Transform off = transform.Find("Off");
		if (on != null)
			on.gameObject.SetActive(_toggle);
		if (off != null)
			off.gameObject.SetActive(!_toggle);
	}
}
