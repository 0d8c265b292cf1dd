/*
 * Tutorial step that replaces the player rotation transform's world rotation with the given Euler
 * angles.
 */
using UnityEngine;

public class TNode_SetPlayerRotation : TNode_Base
{
	public Vector3 angles;

	public new static string GetName()
	{
		return "Tutorial Set Player Rotation";
	}

	public override void Activate()
	{
		base.Activate();
		PlayerRoot.RotationTransform.rotation = Quaternion.Euler(this.angles);
	}
}
