/*
 * Enables or disables a list of cover points when activated. Init registers an "enable" external,
 * and SetExternalValue parses it into enableCoverPoint, so an external value can change the mode
 * before Activate applies it to each listed point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ANode_CoverPointSwitcher : ANode_Base
{
	public bool enableCoverPoint = false;
	public List<CoverPoint> coverPoints = new List<CoverPoint>();

	
	public static string GetName ()
	{
		return "CoverPoint Switcher";
	}
	
	public override void Init ()
	{
		base.Init ();
		AddExternalIfNotExist("enable");
	}
	
	protected override void SetExternalValue (string name, string value)
	{
		base.SetExternalValue (name, value);
		if(name == "enable"){
			// bool.Parse accepts only true or false, ignoring case, and throws on any other text.
			this.enableCoverPoint = bool.Parse(value);
		}
	}
	
	public override void Activate ()
	{
		foreach(CoverPoint point in coverPoints){
			// Null entries are skipped rather than removed here.
			if(point == null)
				continue;
			else if(enableCoverPoint)
				point.EnableInstance();
			else
				point.DisableInstance();
		}
	}
	
	public override object GetInputDummyList ()
	{
		// Nulls are removed from the stored list in place before it is returned.
		coverPoints.RemoveAll(x => x == null);
		return coverPoints;
	}
}
