/*
 * Component holding a visibility flag; subclasses override SetVisible to act on it.
 */
using UnityEngine;

public class GizmoMonoBehaviour : MonoBehaviour
{
	public bool Visible = true; 
	
	public virtual void SetVisible(bool visible)
	{
		Visible = visible;
	}
}
