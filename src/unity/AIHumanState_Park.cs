/*
 * Parks an AI human out of play: hidden, untargetable, ignoring hits, moved 1000 units up and up
 * to 49.5 units sideways, depending on its hash.
 */
using UnityEngine;

namespace Normandy.AIHuman
{
	internal class AIHumanState_Park : AIHumanState_Base
	{
		public override bool IsValidAITarget => false;

		public override void Enter()
		{
			Beh.transform.position = 1000f * Vector3.up + 0.5f * (float)(GetHashCode() % 100) * Vector3.right;
			Beh.SetVisible(false);
		}

		public override void OnHit(HitDescriptor hitDescr)
		{
		}

		public override void Exit()
		{
		}
	}
}
