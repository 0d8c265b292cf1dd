/*
 * Shared base for spawner conditions. It passes only when the base check holds, the player exists
 * and is alive, and the stored node is a live base spawner, so subclasses can cast the node
 * without another null check.
 */
using System;
using UnityEngine;

[Serializable]
public class Cond_BaseSpawnerChecker : Cond_Base <ANode_BaseSpawner>
{

	public UnityEngine.MonoBehaviour _nodeSpawner;

	public override void Init(ANode_BaseSpawner node)
	{
		_nodeSpawner = node;
	}
	
	public override ANode_BaseSpawner GetNode()
	{
		return _nodeSpawner as ANode_BaseSpawner;
	}
	
	public override bool Check ()
	{
		if(!base.Check())
			return false;

		if (!PlayerRoot.Exists || !PlayerRoot.IsAlive)
			return false;
		
		// spawner might be destroyed
		if(_nodeSpawner == null)
		    return false;
		
		// compatible type?
		ANode_BaseSpawner spawner = _nodeSpawner as ANode_BaseSpawner;
		if(spawner == null)
		    return false;
		    
		return true;
	}
}
