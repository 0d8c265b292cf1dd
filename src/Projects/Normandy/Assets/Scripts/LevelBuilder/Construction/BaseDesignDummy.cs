/*
 * Design-time marker whose visibility toggles every Renderer on it and its descendants. Its
 * Cleanup destroys its children and removes Animation, Animator, Renderer, MeshFilter and Collider
 * from the object itself.
 */
using UnityEngine;

public class BaseDesignDummy : GizmoMonoBehaviour
{
    public virtual bool BelongToArtObjectsGroup()
    {
        return false;
    }
	
	public override void SetVisible (bool visible)
	{
		base.SetVisible(visible);
		if (visible)
			EnableVisualize();
		else
		    DisableVisualize();
	}
	
	public void EnableVisualize()
	{
		ComponentsEnabled(transform, true);
	}
	
	public void DisableVisualize()
	{
		ComponentsEnabled(transform, false);
	}
	
	private void ComponentsEnabled(Transform t, bool enable)
	{
		Renderer r = t.GetComponent<Renderer>();
		if (r != null)
			r.enabled = enable;
	
		// Recurses through all descendants, inactive ones included, because Transform enumeration
		// ignores active state.
		foreach (Transform child in t)
		{
			ComponentsEnabled(child, enable);
		}
	}

	public virtual void Cleanup()
	{
		// Children are destroyed first, then the object's own design components.
		Utils.DestroyChildren(this);
		RemoveDesignTimeComponents();
	}

	private void RemoveDesignTimeComponents()
	{
		var a = gameObject.GetComponent < Animation >();
		if (a != null)
			LevelBuilderUtility.DestroySafe(a);

		var anim = gameObject.GetComponent < Animator >();
		if (anim != null)
			LevelBuilderUtility.DestroySafe(anim);

		var r = gameObject.GetComponent < Renderer >();
		if (r != null)
			LevelBuilderUtility.DestroySafe(r);

		var m = gameObject.GetComponent < MeshFilter >();
		if (m != null)
			LevelBuilderUtility.DestroySafe(m);

		var c = gameObject.GetComponent < Collider >();
		if (c != null)
			LevelBuilderUtility.DestroySafe(c);
	}
}
