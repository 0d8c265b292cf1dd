/*
 * Shows one text label per priority level on the HUD and hides it when its countdown runs out.
 * Create finds six child labels by name, disables them and creates the table of active messages.
 * Every ShowMessage overload leads to the five-argument version, which first hides any message
 * already at that priority, then sets the text and optionally the color, and records the display
 * time. Update subtracts frame time from each active entry and hides the expired ones in a second
 * pass. A message shown without a time never expires on its own, because infinity minus a finite
 * delta stays infinite.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_Message : HUD_SimpleView
{
	/// <summary>
	/// Pairs a shown label with its remaining display time in seconds, which Update counts down.
	/// </summary>
	private class MessageData
	{
		public UILabel MessageSpriteText;
		
		public float MessageTimer = 0.0f;
	}
	
	public enum MessagePriority
	{
		/// <summary>
		/// LOW starts at 1, so the others follow as 2 to 7; NUMBER maps to no label in
		/// GetLabelByPriority, so showing a message with it does nothing.
		/// </summary>
		LOW = 1,
		MEDIUM,
		HIGH,
		VERY_HIGH,
		GOGOGO,
		CRIT,
		
		NUMBER
	}
	
	private UILabel _messageLow;
	private UILabel _messageMedium;
	private UILabel _messageHigh;
	private UILabel _messageVeryHigh;
	private UILabel _messageCrit;
	private UILabel _messageGoGoGo;
	
	/// <summary>
	/// A priority key is present from ShowMessage until HideMessage removes it, either directly or
	/// when Update finds its timer expired.
	/// </summary>
	private Dictionary<MessagePriority, MessageData> _messages;
	
	protected override void Create()
	{
		// ShowMessage and HideMessage return early until this dictionary exists.
		_messages = new Dictionary<MessagePriority, MessageData>();
		
		_messageLow = transform.FindChild( "messageLow" ).GetComponent<UILabel>();
		_messageLow.enabled = false;
		
		_messageMedium = transform.FindChild( "messageMedium" ).GetComponent<UILabel>();
		_messageMedium.enabled = false;
		
		_messageHigh = transform.FindChild( "messageHigh" ).GetComponent<UILabel>();
		_messageHigh.enabled = false;

		_messageVeryHigh = transform.FindChild( "messageVeryHigh" ).GetComponent<UILabel>();
		_messageVeryHigh.enabled = false;
		
		_messageCrit = transform.FindChild( "messageCrit" ).GetComponent<UILabel>();
		_messageCrit.enabled = false;
		
		_messageGoGoGo = transform.FindChild( "messageGoGoGo" ).GetComponent<UILabel>();
		_messageGoGoGo.enabled = false;
	}
	
	public void ShowMessage( MessagePriority priority, string text )
	{
		// An infinite time keeps the message up until HideMessage or HideAllMessages is called.
		ShowMessage( priority, text, float.PositiveInfinity );
	}
	
	public void ShowMessage( MessagePriority priority, string text, float time )
	{
		ShowMessage( priority, text, time, false, Color.white );
	}

	public void ShowMessage( MessagePriority priority, string text, float time, Color newColor)
	{
		ShowMessage( priority, text, time, true, newColor);
	}

    public void ShowMessage(MessagePriority priority, string text, float time, bool setColor, Color newColor)
	{
		if ( _messages == null )
		{
			return;
		}
		
		// Hiding first removes any earlier entry for this priority, so the Add below cannot throw
		// on a duplicate key; new text replaces the old and the timer restarts.
		HideMessage( priority );
		
		UILabel messageSpriteText = GetLabelByPriority( priority );
		if ( messageSpriteText != null )
		{
			messageSpriteText.text = text;
			messageSpriteText.enabled = true;

			// Without setColor the label keeps whatever color it last had, including one set by an
			// earlier call.
			if ( setColor )
			{
				messageSpriteText.color = newColor;
			}
			
			MessageData md = new MessageData();
			md.MessageSpriteText = messageSpriteText;
			md.MessageTimer = time;
			_messages.Add( priority, md );
		}
	}
	
	public void HideMessage( MessagePriority priority )
	{
		if ( _messages == null )
		{
			return;
		}
		
		if ( _messages.ContainsKey( priority ) )
		{
			MessageData md = _messages[ priority ];
			if ( md != null )
			{
				UILabel messageSpriteText = md.MessageSpriteText;
				if ( messageSpriteText != null )
				{
					messageSpriteText.enabled = false;
				}
			}
			
			// The entry is removed even when its data or label is null.
			_messages.Remove( priority );
		}
	}
	
	public void HideAllMessages()
	{
		HideMessage( MessagePriority.LOW );
		HideMessage( MessagePriority.MEDIUM );
		HideMessage( MessagePriority.HIGH );
		HideMessage( MessagePriority.VERY_HIGH );
		HideMessage( MessagePriority.CRIT );
		HideMessage( MessagePriority.GOGOGO );
	}
	
	public void Update()
	{
		List<MessagePriority> keysToDelete = null;
		
		foreach ( MessagePriority pr in _messages.Keys )
		{
			MessageData md = _messages[ pr ];
			if ( md != null )
			{
				// For example, a 3 second message at 0.02 second frames reaches zero after 150
				// frames.
				md.MessageTimer -= Time.deltaTime;
				if ( md.MessageTimer <= 0.0f )
				{
					if ( keysToDelete == null )
					{
						keysToDelete = new List<MessagePriority>();
					}
					keysToDelete.Add( pr );
				}
			}
		}
		
		// Hiding in a second pass keeps HideMessage from removing keys while _messages.Keys is
		// still being enumerated, which would throw.
		if ( keysToDelete != null )
		{
			foreach ( MessagePriority mp in keysToDelete )
			{
				HideMessage( mp );
			}
		}
	}
	
	/// <summary>
	/// Returns null for NUMBER and for any value not listed.
	/// </summary>
	private UILabel GetLabelByPriority( MessagePriority priority )
	{
		UILabel messageSpriteText = null;
		switch ( priority )
		{
		case MessagePriority.LOW:
			messageSpriteText = _messageLow;
			break;
		case MessagePriority.MEDIUM:
			messageSpriteText = _messageMedium;
			break;
		case MessagePriority.HIGH:
			messageSpriteText = _messageHigh;
			break;
		case MessagePriority.VERY_HIGH:
			messageSpriteText = _messageVeryHigh;
			break;
		case MessagePriority.CRIT:
			messageSpriteText = _messageCrit;
			break;
		case MessagePriority.GOGOGO:
			messageSpriteText = _messageGoGoGo;
			break;
		}
		
		return messageSpriteText;
	}
}
