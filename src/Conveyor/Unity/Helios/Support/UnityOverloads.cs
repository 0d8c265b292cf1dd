/*
 * Classes named like Unity's PlayerPrefs, SystemInfo and Application forward each call to a
 * delegate or value held in Overrides, so callers can supply their own behaviour. When nothing is
 * set, each one falls back to a fixed default instead.
 */
using System;
using UnityEngine;

namespace BriroRex.UnityMocks
{
	/// <summary>
	/// The fields are independent and start null or default, so setting one delegate leaves every
	/// other member on its fallback.
	/// </summary>
	public class Overrides
	{
	    public static PlayerPrefsHasKeyDelegate playerPrefsHasKey;
	    public static PlayerPrefsDeleteKeyDelegate playerPrefsDeleteKey;
	    public static PlayerPrefsSaveDelegate playerPrefsSave;
	    public static PlayerPrefsSetStringDelegate playerPrefsSetString;
	    public static PlayerPrefsGetStringDelegate playerPrefsGetString;
	    public static PlayerPrefsGetStringWithDefaultDelegate playerPrefsGetStringWithDefault;
	    public static MathfPowDelegate mathfPow;
	    public static WWWEscapeUrlDelegate wwwEscapeUrl;
	    public static string deviceUniqueIdentifier;
	    public static RuntimePlatform platform;
	}
	
	
	public class PlayerPrefs
	{
	    public static bool HasKey (string key)
	    {
	        if (Overrides.playerPrefsHasKey != null)
	        {
	            return Overrides.playerPrefsHasKey(key);
	        }
	        // With no delegate, HasKey reports false, DeleteKey, Save and SetString do nothing,
	        // and GetString returns an empty string.
	        return false;
	    }
	    
	    public static void DeleteKey (string key)
	    {
	        if (Overrides.playerPrefsDeleteKey != null)
	        {
	            Overrides.playerPrefsDeleteKey(key);
	        }
	    }
	
	    public static void Save()
	    {
	        if (Overrides.playerPrefsSave != null)
	        {
	            Overrides.playerPrefsSave();
	        }
	    }
	
	    public static void SetString (string key, string value)
	    {
	        if (Overrides.playerPrefsSetString != null)
	        {
	            Overrides.playerPrefsSetString(key, value);
	        }
	    }
	
	    public static string GetString (string key)
	    {
	        if (Overrides.playerPrefsGetString != null)
	        {
	            return Overrides.playerPrefsGetString(key);
	        }
	        return string.Empty;
	    }
	
	    public static string GetString (string key, string defaultValue)
	    {
	        if (Overrides.playerPrefsGetStringWithDefault != null)
	        {
	            return Overrides.playerPrefsGetStringWithDefault(key, defaultValue);
	        }
	        // With no delegate, the caller's default value is returned unchanged.
	        return defaultValue;
	    }
	}
	
	
	public class SystemInfo
	{
	    public static string deviceUniqueIdentifier
	    {
	        get 
	        {
	            // A null or empty override makes every read produce a fresh random GUID, so two
	            // reads differ.
	            return (!string.IsNullOrEmpty(Overrides.deviceUniqueIdentifier)) ? Overrides.deviceUniqueIdentifier : Guid.NewGuid().ToString();
	        }
	    }
	}
	
	
	public class Application
	{
	    public static RuntimePlatform platform
	    {
	        // With no override this is the enum's zero value.
	        get { return Overrides.platform; }
	    }
	}
}


#region stub classes
public class CommonIOSPlugin
{
}
#endregion
