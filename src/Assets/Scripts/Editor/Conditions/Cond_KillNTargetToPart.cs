/*
 * Counts kills aimed at one body part. AIHumanDamagingParameters, defined here too, judges whether
 * a kill hit the required part and names the matching statistic.
 */
using System;

[Serializable]
public class Cond_KillNTargetToPart : Cond_BaseSpawnerCounter
{
	public PartOfBodyWoundedType KilledToPartOfBody;
	
	public static string GetName()
	{
		return "Kill N to Part";
	}
	
	public override void Init()
	{
		base.Init();
		AddExternalIfNotExist("KillBodyPart");
	}
	
	protected override void SetExternalValue(string key, string value)
	{
		// The base handles N and globalCounter first; an unknown part name makes Enum.Parse throw.
		base.SetExternalValue(key, value);
		if (key == "KillBodyPart")
		{
			KilledToPartOfBody = (PartOfBodyWoundedType)Enum.Parse(typeof(PartOfBodyWoundedType), value);
		}
	}
	
	public override void UseExternals()
	{
		base.UseExternals();
		
		// Replaces whatever label base.UseExternals set with the statistic name for the chosen
		// part.
		CounterName = AIHumanDamagingParameters.GetStatisticsNameByType(KilledToPartOfBody);
	}
	
	public override bool Check ()
	{
		return Check (s => s.GetKilledTopart (KilledToPartOfBody));
	}
}

[Serializable]
public class AIHumanDamagingParameters
{
	private PartOfBodyWoundedType _needKillToPart;
	
	private PartOfBodyWoundedType _lastWoundedPart;
    public PartOfBodyWoundedType LastWoundedPart
    {
        get { return _lastWoundedPart; }
		set { _lastWoundedPart = value; }
    }
	public bool DebugHitAllParts = false;
	
	public AIHumanDamagingParameters (PartOfBodyWoundedType needKillToPart)
	{
		_needKillToPart = needKillToPart;
	}

	/// <summary>
	/// True for NONE, for a matching last wounded part, or while DebugHitAllParts is on. Example: a
	/// required HEAD_SHOT with a last part of CHEST_SHOT gives false.
	/// </summary>
	public bool KilledRight
	{
	    get
		{
			// if KilledToPartOfBody isn't specified - we assume that player will hit the body part
			return _needKillToPart == PartOfBodyWoundedType.NONE ||
			       _needKillToPart == _lastWoundedPart ||
			       DebugHitAllParts                     ; // <--- this line  exists only for testing purposes
		}
    }
	
	public static string GetStatisticsNameByType (PartOfBodyWoundedType KilledToPartOfBody)
	{
		switch (KilledToPartOfBody)
		{
		case PartOfBodyWoundedType.HEAD_SHOT:
			return Zenmetor.Localization.Strings.GetString ("IDS_KILLED_HUMAN_ENEMIES_HEADSHOTS");
		case PartOfBodyWoundedType.CHEST_SHOT:
			return Zenmetor.Localization.Strings.GetString ("IDS_KILLED_HUMAN_ENEMIES_CHESTSHOTS");
		case PartOfBodyWoundedType.LIMB_SHOT:
			return Zenmetor.Localization.Strings.GetString ("IDS_KILLED_HUMAN_ENEMIES_LIMBSHOTS");
		// Any part without its own label, NONE included, uses the generic killed-enemies string.
		default:
			return Zenmetor.Localization.Strings.GetString ("IDS_KILLED_HUMAN_ENEMIES");
		}
	}
}
