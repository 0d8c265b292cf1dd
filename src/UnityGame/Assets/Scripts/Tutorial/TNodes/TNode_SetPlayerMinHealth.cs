/*
 * Tutorial step that sets the player's minimum health when a PlayerRoot exists, and otherwise does
 * nothing.
 */
using UnityEngine;

public class TNode_SetPlayerMinHealth : TNode_Base
{
	public float minHealth = 20f;

	public new static string GetName()
	{
		return "Tutorial Set Player Min Health";
	}

	public override void Activate()
	{
		base.Activate();
		if (SingletonMonoBehaviour<PlayerRoot>.Exists)
		{
			SingletonMonoBehaviour<PlayerRoot>.Instance.MinHealth = this.minHealth;
		}
	}
}
