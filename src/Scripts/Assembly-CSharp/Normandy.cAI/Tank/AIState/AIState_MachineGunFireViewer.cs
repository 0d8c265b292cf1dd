/*
 * Viewer type carrying a machine-gun state's settings object.
 */
namespace Normandy.AITank
{
	public class AIState_MachineGunFireViewer : IViewer
	{
		public AIState_MachineGunFireInfo Info;
	}
}
