/*
 * Shows a localized HUD message at very high priority and hides it after ShowTime seconds.
 * Activate looks Message up as a localization key and starts _timer, and Process must run each
 * frame to count it down.
 */
using UnityEngine;


public class ANode_ShowMessage : ANode_Base
{
	public string Message = "DebugMessage";
	public float ShowTime = 1;
	private float _timer = 0;
	
	public static string GetName ()
	{
		return "Show Message";
	}
	
	public override void Init ()
	{
		base.Init ();
		// Lets an external "message" value replace Message.
		AddExternalIfNotExist("message");
	}
	
	protected override void SetExternalValue (string name, string value)
	{
		base.SetExternalValue (name, value);
		if(name == "message"){
			this.Message = value;
		}
	}
	
	public override void Activate ()
	{
		base.Activate();
		HUD_Controller.ShowMessage(HUD_Message.MessagePriority.VERY_HIGH, Zenmetor.Localization.Strings.GetString(Message));
		_timer = ShowTime;
	}
	
	public override void Process ()
	{
		if(_timer > 0){
			_timer -= Time.deltaTime;
			// The message is hidden once, when the timer crosses zero: a ShowTime of 1 with 0.02 s
			// frames hides it after about 50 frames. A ShowTime of zero or less leaves the message
			// shown.
			if(_timer <= 0){
				HUD_Controller.HideMessage(HUD_Message.MessagePriority.VERY_HIGH);
			}
		}
	}
}
