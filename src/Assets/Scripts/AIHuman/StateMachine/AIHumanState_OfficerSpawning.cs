/*
 * Plays the officer's spawning animation in a random shooting pose of its current fire point and
 * switches to the fire point loop once the animation ends. Meanwhile the spawner node whose spawns
 * include the officer's own spawner adds enemies and restarts spawners. Enter needs a current fire
 * point with at least one pose and a matching spawner in the blocking tree.
 */
using UnityEngine;
using System;
namespace Normandy.AIHuman
{	
    class AIHumanState_OfficerSpawning : AIHumanState_Base
	{
		private bool _animEnded = false;
		
		public AIHumanState_OfficerSpawning()
		{

		}
		
		#region implemented abstract members of AIHumanState_Base
		
		public override void Enter ()
		{
			_animEnded = false;			
			Beh.Model.DoOfficerSpawning(()=>{_animEnded = true;},Beh.CurrentFP.ShootPosesSupported[UnityEngine.Random.Range(0,Beh.CurrentFP.ShootPosesSupported.Count)]);

			
			var spawners = Beh.ParentBlocking.CollectTreeElements<ANode_AIHumanSpawner>();
			ANode_AIHumanSpawner Parent = spawners.Find(n => n.spawns.Contains(Beh.ParentSpawner));			
			Parent.AddEnemiesExceptOfficerAndRestartSpawners(Beh);
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_OFFICER_SPAWN_ENEMIES, Beh._transform.position);
		}
		
		public override void Tick ()
		{
			if(_animEnded)
			{
				Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
			}
			if(!Beh.Ally)
			    Beh.SpeechTiming.UpdateSpeechTiming();
		}
		
		#endregion					
	}	
}
