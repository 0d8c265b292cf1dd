/*
 * A sequencer timer node that, on activation, broadcasts StartPeaceTime with a randomly chosen
 * afraid duration and listens for FinishPeaceTime until it terminates. Its three tuning values can
 * also be set from external string values by name.
 */
using System;
using UnityEngine;

[uSequencerFunctionInfo(functionName="Peace Time Start", category="Gameplay", icon="gun_75")]
public class ANode_StartPeaceTime : SampleANode_Timer
{
	public float ChanceToAfraid = 100;
	public float MinAfraidTime = 10;
	public float MaxAfraidTime = 20;
	
	private float GetAfraidTime()
	{
		// ChanceToAfraid is a percentage: at 100 or more a duration is always picked; at 30
		// roughly 30 percent of activations get a time between the minimum and maximum, and the
		// rest send zero.
		if ( UnityEngine.Random.Range( 0f, 100f ) <= ChanceToAfraid )
		{
			return UnityEngine.Random.Range( MinAfraidTime, MaxAfraidTime );
		}
		else
		{
			return 0.0f;
		}
	}
	
	public static string GetName()
	{
		return "Peace Time Start";
	}
	
	public static string GetIcon()
	{
		return "gun_75";
	}
	
	public override void Init()
	{
		base.Init();
		AddExternalIfNotExist( "chanceToAfraid" );
		AddExternalIfNotExist( "minAfraidTime" );
		AddExternalIfNotExist( "maxAfraidTime" );
	}
	
	protected override void SetExternalValue( string name, string value )
	{
		base.SetExternalValue( name, value );
		
		// These checks are independent ifs, so each name is compared every time; float.Parse
		// throws on text that is not a number.
		if ( name == "chanceToAfraid" )
		{
			ChanceToAfraid = float.Parse( value );
		}
		if ( name == "minAfraidTime" )
		{
			MinAfraidTime = float.Parse( value );
		}
		if ( name == "maxAfraidTime" )
		{
			MaxAfraidTime = float.Parse( value );
		}
	}
	
	public override void Terminate()
	{
		base.Terminate();
		// Pairs with the subscription made in Activate.
		GameMessenger.Unsubscribe( GameMessenger.Messages.FinishPeaceTime, this );
	}
	
	public override void Activate()
	{
		base.Activate();

		GameMessenger.Subscribe( GameMessenger.Messages.FinishPeaceTime, this );
		GameMessenger.Send( GameMessenger.Messages.StartPeaceTime, GetAfraidTime() );
	}
	
	private void OnFinishPeaceTime()
	{
		_activationTime = 0.0f;
	}
}
