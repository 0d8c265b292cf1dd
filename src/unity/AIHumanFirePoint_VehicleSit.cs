/*
 * Fire point bound to a vehicle slot. Init stores the slot, puts the slot into its working state
 * and tags the point as a vehicle fire point. When a blocking is given, Init also asks its points
 * controller which fire points are reachable from here, then registers this point with each of
 * them so reachability is recorded in both directions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIHumanFirePoint_VehicleSit : AIHumanFirePoint_Base
{
	public Transform Parent;

	private VehicleSlot _slot;

	public override bool SpecialToUse => true;

	public VehicleSlot Slot => _slot;

	public override List<AIHuman_ShootPoseType> GetShootPosesSupported()
	{
		return new List<AIHuman_ShootPoseType>
		{
			AIHuman_ShootPoseType.PoseStanding
		};
	}

	public void Init(IBlocking blocking, VehicleSlot slot)
	{
		_slot = slot;
		Slot.VehicleState = VehicleState.Work_State;
		base.Type = EFirePointType.VehicleFirePoint;
		if (blocking != null)
		{
			base._reachableFirepoints = blocking.GetPointsController().CalculateReachableFirepoints(base.transform.position, base.Ally);
		}
		// With a null blocking, any reachable list already held by the base is still walked.
		if (base._reachableFirepoints != null)
		{
			for (int i = 0; i < base._reachableFirepoints.Count; i++)
			{
				AIHumanFirePoint_Base aIHumanFirePoint_Base = base._reachableFirepoints[i].dummy as AIHumanFirePoint_Base;
				if (!(null == aIHumanFirePoint_Base))
				{
					aIHumanFirePoint_Base.AddReachableFirePoint(this);
				}
			}
		}
	}

	public override bool IsVehiclePoint()
	{
		// Every slot type counts as a vehicle point except the cannon reloader; Init must have run
		// first, since _slot is read unchecked.
		return _slot.SlotType != EVehicleSlotType.Cannon_Reloader;
	}
}
