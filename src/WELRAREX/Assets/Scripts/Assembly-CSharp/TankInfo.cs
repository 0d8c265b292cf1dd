/*
 * Spawn settings for a single tank, which are edited per index by the tank spawner node.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TankInfo
{
	public string TankID;

	public string TankAI;

	public float SpawnTimeout;

	public float AddSpawnTimeout;

	public float MaxSpeed = -1f;

	public List<string> VehicleSlotIDs = new List<string>();

	/// <summary>
	/// Gives the copy its own VehicleSlotIDs list, so clearing one tank's slots leaves the clones
	/// unchanged.
	/// </summary>
	public TankInfo Clone()
	{
		TankInfo tankInfo = (TankInfo)MemberwiseClone();
		List<string> vehicleSlotIDs = tankInfo.VehicleSlotIDs;
		tankInfo.VehicleSlotIDs = new List<string>();
		tankInfo.VehicleSlotIDs.AddRange(vehicleSlotIDs);
		return tankInfo;
	}
}
