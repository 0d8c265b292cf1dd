/*
 * Keeps a list of human fire points for a spawner node and hands them to the node's spawns.
 * OwnFirePoints first strips these fire points from every human spawner of the current blocking.
 * It then gives each entry of spawns the fire points reachable from its position, along with a
 * reference to this same list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ANode_AIHumanSpawnerWithFirePoints : ANode_AIHumanSpawner
{
	public List <AIHumanFirePoint_Base> FPs = new List <AIHumanFirePoint_Base> ();
	
	public override object GetInputDummyList2()
	{
		FPs.RemoveAll(x => x == null);
		return FPs;
	}
	
	public static string GetName ()
	{
		return "Spawner Human with FPs";
	}
	
	public static string GetIcon()
	{
		return "soldiers_75";
	}
	
	public void OwnFirePoints()
	{
		foreach (AIHumanSpawner spawner in LevelRoot.CurrentBlocking.GetSpawnersController().HumanSpawners)
		{
			if (spawner.ReachableFirepoints != null)
				spawner.ReachableFirepoints.RemoveAll(p => p.dummy as AIHumanFirePoint_Base != null && FPs.Contains(p.dummy as AIHumanFirePoint_Base));
			if (spawner.FPs != null && !ReferenceEquals(spawner.FPs, FPs))
				spawner.FPs.RemoveAll(fp => FPs.Contains(fp));
		}
		foreach (AIHumanSpawner s in spawns)
		{
			s.ReachableFirepoints = BlockingPointsController.CalculateReachableDummies(s.transform.position, FPs.ConvertAll<DesignDummy>(x => x), null, 0f);
			s.FPs = FPs;
		}
	}
}
