/*
 * Counting conditions that pass once a tally reaches n. The generic base stores a supplied value,
 * while the spawner variant sums a per-spawn-object count over the linked spawner; counter keeps
 * the last tally for GetDone.
 */
using System;
using UnityEngine;

public class Cond_BaseCounter : Cond_Base
{	
    protected int counter = 0;
	
    public int n = 1;
	public bool globalCounter = true;	
	
	public bool showCounter = true;
	public string CounterName = string.Empty;
	public Color colorCounter = new Color (1, (float)217 / 255, (float)6 / 255);
	
	public override void Init()
	{
		base.Init();
		AddExternalIfNotExist("N");
		AddExternalIfNotExist("globalCounter");
	}
	
	protected override void SetExternalValue(string key, string value)
	{
		if (key == "N")
			n = int.Parse(value);
		if (key == "globalCounter")
			globalCounter = bool.Parse(value);
		
	}
	
	public int GetDone ()
	{
		return counter;
	}
	
	protected bool Check (int currentValue, bool needSetZeroValue)
	{
		if (!base.Check())
			return false;
		
		// Stored before the compare so GetDone reports progress even while the goal is unmet.
		counter = currentValue;
		return counter >= n;
	}
}

public class Cond_BaseSpawnerCounter : Cond_BaseCounter, IActionCondition, IActionCondition <ANode_BaseSpawner>
{
	public UnityEngine.MonoBehaviour _nodeSpawner;
	public virtual void Init(ANode_BaseSpawner node)
	{
		_nodeSpawner = node;
	}
	
	public virtual ANode_BaseSpawner GetNode()
	{
		return _nodeSpawner as ANode_BaseSpawner;
	}
	
	public virtual bool EscapeType ()
	{
		return false;
	}
	
	public override void UseExternals()
	{
		base.UseExternals();
		
	    // An empty name falls back to the localized "Killed" label; any other name is used as a
	    // localization key.
	    if (string.IsNullOrEmpty (CounterName))
	        CounterName = Zenmetor.Localization.Strings.GetString ("Killed");	
		else
			CounterName = Zenmetor.Localization.Strings.GetString (CounterName);
	}
	
    protected bool Check (Func <AISpawnObject, int> countingFunc)
	{
		// Reset first so a failed base check or missing spawner leaves GetDone at 0. Example:
		// counts of 2, 0 and 3 sum to 5, which passes when n is 5.
		counter = 0;
		if (!base.Check())
			return false;
			
		ANode_BaseSpawner spawner = _nodeSpawner as ANode_BaseSpawner;
		if (spawner == null)
			return false;
		foreach(AISpawnObject s in spawner.GetSpawnObjects())
		    counter += countingFunc(s);
		
		return counter >= n;
	}
}
