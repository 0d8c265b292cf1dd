/*
 * Tutorial step that sets ForceAllyTarget to aimAllies on every tank living at activation; tanks
 * that appear later are left unchanged.
 */
using Normandy.AITank;
using UnityEngine;

public class TNode_ForceTanksAimAllies : TNode_Base
{
	public bool aimAllies = true;

	public new static string GetName()
	{
		return "Tutorial ForceTanks Aim Allies";
	}

	public override void Activate()
	{
		base.Activate();
		LevelRoot.CurrentBlocking.Hivemind.AllLivingTanks.ForEach(delegate(AITankBehaviour t)
		{
			t.vehicleParameters.ForceAllyTarget = this.aimAllies;
		});
	}
}
