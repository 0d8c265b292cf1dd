/*
 * Exposes the tank behaviour and looks up move or fire target positions, each lookup returning a
 * bool alongside an out Vector3.
 */
using UnityEngine;

namespace Normandy.AITank
{
	public interface IContext
	{
		AITankBehaviour GetAITankBehaviour();
		bool GetTargetPositionByType(TargetTypeMove type, out Vector3 pos);
		bool GetTargetFireByType(TargetTypeFire type, out Vector3 pos);
	}
}
