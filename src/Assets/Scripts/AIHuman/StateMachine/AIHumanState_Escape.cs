/*
 * Makes a soldier crouch-run along the navmesh to a given escape point. On arrival, or once it has
 * no path, the soldier releases its hivemind tickets, is marked escaped, gets a snapshot and is
 * parked. Animation culling is forced on for the run, a 20-second high-priority HUD message
 * announces it, and soldiers in this state are not valid AI targets.
 */
using UnityEngine;

namespace Normandy.AIHuman
{
	class AIHumanState_Escape : AIHumanState_Base
	{

		#region AIHumanState_Base implementation

		private Vector3 _escapePoint;

        public AIHumanState_Escape(Vector3 runOutPoint)
		{
            _escapePoint = runOutPoint;
		}

		public override void Enter()
		{
            Beh.Model.ForceCullingType = AnimationCullingType.AlwaysAnimate;

            Beh.NavAgent.enabled = true;
			Beh.NavAgent.speed = Beh.Params.advanceToFPParameters.SpeedCrouch * Beh.Model.TargetAnimationsSpeed;
            Beh.NavAgent.SetDestination(_escapePoint);

            Beh.Model.StartCrouch();

			HUD_Controller.ShowMessage(HUD_Message.MessagePriority.HIGH, Zenmetor.Localization.Strings.GetString("Target is scarpering!"), 20.0f);
		}

		public override void Exit ()
		{
			Beh.NavAgent.Stop ();
		}

		public override void Tick ()	
		{
			if (Beh.NavAgent.pathPending)
                return;

            if (Beh.NavAgent.hasPath && Beh.NavAgent.path.corners.Length > 1)
				Beh.Model.LookAt (Beh.NavAgent.path.corners [1], 0.2f);

            // Arrival is judged on the horizontal plane, within about 0.32 m (squared distance
            // under 0.1).
            if (Util.ZeroY(_escapePoint - Beh._transform.position).sqrMagnitude < 0.1f || !Beh.NavAgent.hasPath)
			{
				Beh.Hivemind.ReleaseAllTickets (Beh);			
				Beh.Escaped = true;
				Beh.CreateSnapshot ();

				Beh.OnPark ();
			}
		}

		public override string DebugString()
		{
			return "\nStateEscaped";
		}

		public override bool IsValidAITarget {
			get {
				return false;

			}
		}

		#endregion
		
	}
}
