/*
 * Inert state before spawning: nothing on enter or exit, hits are ignored, and it is never a valid
 * AI target.
 */
namespace Normandy.AIHuman
{
	internal class AIHumanState_Prespawned : AIHumanState_Base
	{
		public override bool IsValidAITarget => false;

		public override void Enter()
		{
		}

		public override void OnHit(HitDescriptor hitDescr)
		{
		}

		public override void Exit()
		{
		}
	}
}
