namespace Normandy.AIHuman
{
    /// <summary>
    /// AIHumanState_Idle: the soldier stands still (peace time, no patrol; an ally between blockings) and goes to
    /// fight once its blocking is the current one and the peace time is over.
    /// </summary>
    internal class AIHumanState_Idle : AIHumanState_Base
    {
        public override void Enter()
        {
            this.Beh.NavAgent.enabled = false;
            this.Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseStanding, 0.0f);
        }

        public override void Tick()
        {
            if (this.Beh.Ally || !this.Beh.IsAlive || !this.Beh.Hivemind || this.Beh.Hivemind.PeaceTime || !this.Beh.IsOnCurrentBlocking())
            {
                return;
            }

            this.GoToFight(GetType());
        }

        public override string DebugString()
        {
            return "\nStateIdle";
        }
    }
}
