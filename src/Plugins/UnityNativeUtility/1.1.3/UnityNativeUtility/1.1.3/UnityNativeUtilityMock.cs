/*
 * Declares a local RuntimePlatform enum and delegates that match Unity math, PlayerPrefs and
 * URL-escaping calls, so those operations can be held as values.
 */
using UnityEngine;

namespace BriroRex.UnityMocks
{
	/// <summary>
	/// Within this namespace this enum takes precedence over UnityEngine.RuntimePlatform despite
	/// the using directive; its ordinals are its own, with OSXEditor as 0.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		WiiPlayer,
		WindowsEditor,
		IPhonePlayer,
		XBOX360,
		PS3,
		Android,
		NaCl,
		FlashPlayer,
		WP8Player
		
	}

	/// <summary>
	/// Each delegate copies the parameters and return type of the call it is named after, so a
	/// method group such as Mathf.Pow converts to it directly.
	/// </summary>
	public delegate float MathfPowDelegate (float f, float p);
	public delegate void PlayerPrefsDeleteKeyDelegate (string key);
	public delegate string PlayerPrefsGetStringDelegate (string key);
	public delegate string PlayerPrefsGetStringWithDefaultDelegate (string key, string defaultValue);
	public delegate bool PlayerPrefsHasKeyDelegate (string key);
	public delegate void PlayerPrefsSaveDelegate ();
	public delegate void PlayerPrefsSetStringDelegate (string key, string value);
	public delegate string WWWEscapeUrlDelegate (string s);
}
