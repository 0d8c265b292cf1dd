namespace Normandy.AIHuman
{
    /// <summary>
    /// AIHumanState_Surrenderer: left behind when the player moves on to the next blocking, the soldier drops his
    /// weapon and raises his hands; he is no target for the AI any more, but a shot still kills him.
    /// </summary>
    internal class AIHumanState_Surrenderer : AIHumanState_Base
    {
        private bool _surrendering;

        public override void Enter()
        {
            if (this.Beh.Hivemind)
            {
                this.Beh.Hivemind.ReleaseAllTickets(this.Beh);
            }

            this.Beh.DetachFromCurrentFirePoint();
            this.Beh.NavAgent.enabled = false;
            this.Beh.Surrendered = true;
            this.Beh.LosingWeapon();
            _surrendering = true;
            this.Beh.Model.DoSurrender(
                delegate
                {
                    _surrendering = false;
                    this.Beh.Model.DoSurrenderIdle();
                });
        }

        public override void Tick()
        {
            this.Beh.Model.LookAt(PlayerRoot.Position, 0.1f);
        }

        public override bool IsValidAITarget
        {
            get { return false; }
        }

        public override string DebugString()
        {
            return _surrendering ? "\nStateSurrendering" : "\nStateSurrendered";
        }
    }
}
