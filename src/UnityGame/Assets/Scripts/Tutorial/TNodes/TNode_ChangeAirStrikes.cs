/*
 * Tutorial step that adds the tutorial air strike to the player data, or removes it when give is
 * false.
 */
using UnityEngine;

public class TNode_ChangeAirStrikes : TNode_Base
{
	public bool give = true;

	public new static string GetName()
	{
		return "Tutorial Change Air Strikes";
	}

	public override void Activate()
	{
		base.Activate();
		if (this.give)
		{
			MainSingleton.PlayerData.AddTutorialAirStrike();
		}
		else
		{
			MainSingleton.PlayerData.RemoveTutorialAirStrike();
		}
	}
}
