/*
 * On activation, clears the HUD tag of every living special target in the node's spawn objects and
 * demotes it to a common target.
 */
using System.Collections.Generic;
using UnityEngine;

[uSequencerFunctionInfo(functionName="Stop Tagging", category="Gameplay")]
public class ANode_StopTagging : ANode_BaseSpawnsOwner 
{
	public List<AISpawnObject> spawns = new List<AISpawnObject>();
	
	public static string GetName()
	{
		return "Stop Tagging";
	}
	
	public override void Activate()
	{
		List<AISpawnObject> spawns = GetSpawnObjects();
		
		for( int i = 0; i < spawns.Count; i++ )
		{
			foreach( AIBehaviour aiBeh in spawns[ i ].AliveEnemies )
			{
				if ( aiBeh.IsSpecialTarget() )
				{
					// The tag is cleared before the type change because ClearEnemyTag ignores
					// non-special enemies under SHOW_SPECIAL_TARGET.
					HUD_Controller.Instance.EnemiesTagging.ClearEnemyTag( HUD_Controller.Instance, aiBeh ); 
					aiBeh.enemyTargetType = EnemyTargetType.COMMON_TARGET;
				}
			}
		}
	}

	public override object GetInputDummyList()
	{
		// Removes null entries before the list is returned.
		spawns.RemoveAll ( x => x == null );
		return spawns;
	}
}
