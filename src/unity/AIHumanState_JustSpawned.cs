/*
 * First state of a freshly spawned AI human: it hides the body, snaps it to the nearest navmesh
 * point within one unit, then picks the next state on entry and on every tick. Vehicle users take
 * an advance fire point from the hivemind and sit into a slot if one is granted. Outside peace
 * time, snipers wait until sniper-versus-sniper can run and other types go to fight. Everyone else
 * idles or patrols the spawner's points. Exit shows the body unless the sniper duel took over,
 * then assembles the model.
 */
using UnityEngine;

namespace Normandy.AIHuman
{
	internal class AIHumanState_JustSpawned : AIHumanState_Base
	{
		private bool _sniperVSSniper;

		public override void Enter()
		{
			Beh.SetVisible(false);
			NavMeshHit hit = default(NavMeshHit);
			// The -1 mask accepts every navmesh area; if nothing lies within range, the position
			// stays unchanged.
			if (NavMesh.SamplePosition(Beh._transform.position, out hit, 1f, -1))
			{
				Beh._transform.position = hit.position;
			}
			MakeDecision();
		}

		public override void Tick()
		{
			MakeDecision();
		}

		private void MakeDecision()
		{
			if (Beh.EnemyAIType == EnemyAIType.VEHICLE_USER)
			{
				if ((bool)Beh.Hivemind && Beh.CurrentFP == null)
				{
					EAdvanceType advanceType;
					AIHumanFirePoint_Base aIHumanFirePoint_Base = Beh.Hivemind.RetrieveAdvanceFirepoint(Beh, out advanceType, false);
					Beh.CurrentFP = aIHumanFirePoint_Base;
				}
				if (Beh.CurrentFP == null)
				{
					return;
				}
				VehicleSlot vehicleSlot = Beh.Hivemind.RetrieveSitIntoVehicle(Beh, false);
				if (vehicleSlot != null)
				{
					Beh.StateMachine.ChangeState(new AIHumanState_SitIntoVehicle(vehicleSlot));
				}
				else
				{
					// With no free slot the fire point goes back to the hivemind and the state
					// stays, so the next tick decides again.
					Beh.Hivemind.ReleaseFirepoint(Beh.CurrentFP);
				}
			}
			else if ((bool)Beh.Hivemind && !Beh.Hivemind.PeaceTime)
			{
				switch (Beh.EnemyAIType)
				{
				case EnemyAIType.SNIPER:
					// When the duel cannot run yet, the sniper remains in this state and asks
					// again next tick.
					if (Beh.Hivemind.SniperVSSniperCanBeRun())
					{
						_sniperVSSniper = true;
						Beh.StateMachine.ChangeState(new AIHumanState_SniperVSSniper());
					}
					break;
				default:
					GoToFight(GetType());
					break;
				}
			}
			else if (Beh.ParentSpawner == null || !Beh.ParentSpawner.HasPatrolPoints())
			{
				Beh.StateMachine.ChangeState(new AIHumanState_Idle());
			}
			else
			{
				Beh.StateMachine.ChangeState(new AIHumanState_PatrolLoop(Beh.ParentSpawner.GetPatrolPoints()));
			}
		}

		public override void Exit()
		{
			if (!_sniperVSSniper)
			{
				Beh.SetVisible(visible: true);
			}
			Beh.Model.Assembly();
		}

		public override bool IsVehicleSitters()
		{
			return Beh.EnemyAIType == EnemyAIType.VEHICLE_USER;
		}
	}
}
