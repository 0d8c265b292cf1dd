/*
 * Builds a collider on a bone. The base class adds a RootResponder pointing at the owning object,
 * and each subclass then adds its own collider shape from its fields and puts the bone on Layer.
 */
using System;
using UnityEngine;

public class ColliderParams
{
	public int Layer = 0;
	
	/// <summary>
	/// Every call adds new components, so calling it twice on one bone leaves duplicates.
	/// </summary>
	public virtual void SetParams(GameObject colliderBone, GameObject gObject)
	{
		var rr = colliderBone.AddComponent<RootResponder>();
		rr.RootObject = gObject;
	}
}

[Serializable]
public class CapsuleParams : ColliderParams
{
	public float ColliderRadius = 0;
	public float ColliderLength = 0;
	
	public Vector3 ColliderOffset = Vector3.zero;
	
	public override void SetParams(GameObject colliderBone, GameObject gObject)
	{
		base.SetParams(colliderBone, gObject);
		CapsuleCollider bodyCollider = colliderBone.AddComponent<CapsuleCollider>();
		
		bodyCollider.radius = ColliderRadius;
		bodyCollider.height = ColliderLength;
		bodyCollider.direction = 1; // Y
		bodyCollider.center = ColliderOffset;

		// Setting the layer on the collider's object changes the layer of the whole bone object.
		bodyCollider.gameObject.layer = Layer;
	}
}

[Serializable]
public class ShpereParams : ColliderParams
{
	public float ColliderRadius = 0;
	public Vector3 ColliderOffset = Vector3.zero;
	
	public override void SetParams(GameObject colliderBone, GameObject gObject)
	{
		base.SetParams(colliderBone, gObject);
		var bodyCollider = colliderBone.AddComponent<SphereCollider>();
		
		bodyCollider.radius = ColliderRadius;
		bodyCollider.center = ColliderOffset;

		bodyCollider.gameObject.layer = Layer;
	}
}
