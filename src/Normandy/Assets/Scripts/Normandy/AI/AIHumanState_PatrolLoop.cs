namespace Normandy.AIHuman
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// AIHumanState_PatrolLoop: in peace time the soldier walks its spawner's patrol points round and round, and
    /// goes to fight once its blocking is the current one and the peace time is over.
    /// </summary>
    internal class AIHumanState_PatrolLoop : AIHumanState_Base
    {
        private const float ARRIVE_DISTANCE = 0.3f;

        private readonly List<Vector3> _points;

        private int _pointIndex;

        public AIHumanState_PatrolLoop(List<Vector3> points)
        {
            _points = points ?? new List<Vector3>();
        }

        public int PointIndex
        {
            get { return _pointIndex; }
        }

        public override void Enter()
        {
            if (_points.Count == 0)
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_Idle());
                return;
            }

            _pointIndex = 0;
            this.Beh.NavAgent.enabled = true;
            this.Beh.NavAgent.speed = this.Beh.Params.chargeSequenceParameters.PatrolSpeed * this.Beh.Model.TargetAnimationsSpeed;
            this.Beh.NavAgent.SetDestination(_points[_pointIndex]);
            this.Beh.Model.StartWalk();
        }

        public override void Tick()
        {
            if (!this.Beh.Ally && this.Beh.IsAlive && this.Beh.Hivemind && !this.Beh.Hivemind.PeaceTime && this.Beh.IsOnCurrentBlocking())
            {
                this.GoToFight(GetType());
                return;
            }

            var navAgent = this.Beh.NavAgent;
            if (navAgent.pathPending)
            {
                return;
            }

            if (!navAgent.hasPath || Util.ZeroY(_points[_pointIndex] - this.Beh._transform.position).magnitude < ARRIVE_DISTANCE)
            {
                _pointIndex = (_pointIndex + 1) % _points.Count;
                navAgent.SetDestination(_points[_pointIndex]);
            }

            this.Beh.Model.LookAt(navAgent.steeringTarget, 0.1f);
        }

        public override void Exit()
        {
            this.Beh.NavAgent.enabled = false;
        }

        public override string DebugString()
        {
            return "\nStatePatrol " + _pointIndex;
        }
    }
}
