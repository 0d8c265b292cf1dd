/*
 * ScreenplayElement gives every screenplay part a reference to its creator. ScreenplayRef adds a
 * display colour and label, a dummies owner, a stored dummy GameObject, an external variable and a
 * visibility flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenplayElement : System.Object
{
	public SceneGameplayTreeCreator creator;
}

[ExecuteInEditMode]
public class ScreenplayRef : ScreenplayElement
{
	public Color _color = new Color(1.0f, 0.4f, 0.4f);
	public string _text = "?";
	
	public MonoBehaviour _dummiesOwner;
	public GameObject _dummy;//for storage

	public ExternalVariable externalVariable;

	[HideInInspector]
	public bool Visible = true;

	public GameObject Dummy { get { return _dummy; } set { _dummy = value; } }

	public void SetDummiesOwner(IRefsTreeCreator dummiesOwner)
	{
		// The cast throws InvalidCastException if the implementer is not a MonoBehaviour.
		_dummiesOwner = (MonoBehaviour) dummiesOwner;
	}

	public void TuneVisuals(Color color, string text)
	{
		_color = color;
		_text = text;
	}
}
