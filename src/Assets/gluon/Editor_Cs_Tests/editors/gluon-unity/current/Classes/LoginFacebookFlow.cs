/*
 * Runs a Facebook sign-in or registration against the Gluon service and reports one true/false
 * result to the caller. A public entry method stores the caller's delegate and sets the
 * registering flag. If the Facebook wrapper already reports COMPLETE, it connects straight away.
 * Otherwise facebook.Login calls back into OnFacebookLoggedIn, which uses that flag to connect
 * with either the register or the authenticate continuation. Once Connect succeeds, the matching
 * Gluon request is sent, and OnAuthenticated or OnRegistered copies the login id, session and
 * player info onto Gluon.Instance, saves them to PlayerPrefs and fires the delegate. Every failure
 * path fires the delegate with false; state is shared through the Gluon.Instance singleton and the
 * PlayerPrefs keys in Constants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using zenmetor.Gluon;
using zenmetor.Gluon.Internal;

namespace zenmetor.Gluon
{
	/// <summary>
	/// Key names and login-type values used with PlayerPrefs; this file reads and writes the
	/// FacebookId, FacebookName, Session and LastLoginType entries and reads GluonLoginId.
	/// </summary>
	public static class Constants
	{
		/** The transient group type. */
		public const string TransientGroupType = "SESSION_DURATION";
		
		/** The last login type string. */
		public const string LastLoginTypeString = "LastLoginType";
		
		/** The facebook login type string. */
		public const string FacebookString = "Facebook";
		
		/** The email login type string. */
		public const string EmailString = "Email";
		
		/** The encrypted login email and password string. */
		public const string EncryptedLoginEmailPasswordString = "EmailHash";
		
		/** The Gluon user GUID string. */
		public const string GluonLoginIdString = "GluonLoginId";
		
		/** The heartbeat string. */
		public const string heartbeatString = "heartbeat";
		
		/** The session string. */
		public const string SessionString = "Session";
		
		/** The facebook identifier string. */
		public const string FacebookIdString = "FacebookId";
		
		/** The facebook name string. */
		public const string FacebookNameString = "FacebookName";
		
		/** The email address string. */
		public const string EmailAddressString = "EmailAddress";
		
		/** The aes key (placeholder) */
		public static byte[] AesKey = new byte[32];

		/** The AES iv (placeholder) */
		public static byte[] AesIv = new byte[16];
	}
}

/// <summary>
/// Holds one pending request at a time: a second call to LoginFacebookPlayer or
/// RegisterFacebookPlayer overwrites the stored delegate and the registering flag, so an earlier
/// flow still in flight reports to the newer delegate and follows the newer flag.
/// </summary>
public class LoginFacebookFlow
{
	public delegate void OnFacebookLoginCompleteDelegate(bool success);
	private zenmetor.Gluon.FacebookWrapper facebook;
	public OnFacebookLoginCompleteDelegate onFacebookLoginComplete = null;
	public System.Nullable<float> timeout;
	/// <summary>
	/// Set by the two entry methods and read only in OnFacebookLoggedIn, so its value at the time
	/// the Facebook callback arrives decides between registering and authenticating.
	/// </summary>
	private bool registering = false;
	
	public LoginFacebookFlow()
  {
    // The wrapper is captured once, so Gluon.Instance and its facebookWrapper must exist before
    // construction; a wrapper assigned to Gluon later is not seen by this instance.
    facebook = zenmetor.Gluon.Gluon.Instance.facebookWrapper;
  }
  
  public string GetFacebookName()
  {
    zenmetor.Gluon.Gluon.Instance.LogMessage("[FacebookFlow] Getting Facebook Name: " + facebook.name, zenmetor.Gluon.LogLevel.LOG_LEVEL_DEBUG, 0);
    return facebook.name;
  }
  
	public bool FacebookLogout()
	{
		// Logout is attempted both when signed in and while a login is still in progress; any
		// other status returns false without touching the wrapper.
		if(facebook.status == FacebookStatus.COMPLETE || facebook.status == FacebookStatus.LOGGING_IN)
		{
			Gluon.Instance.LogMessage ("[FacebookFlow] Logging out of Facebook",LogLevel.LOG_LEVEL_DEBUG);
			facebook.Logout ();
			return true;
		}
		Gluon.Instance.LogMessage ("[FacebookFlow] FacebookLogout failed! facebook.status NOT complete or an error occurred.", LogLevel.LOG_LEVEL_DEBUG);
		return false;
	}
	
  /// <summary>
  /// Any exception thrown by the caller's delegate is caught here, so it does not unwind into the
  /// Facebook or network callback that led to this call; it is passed to Gluon.Instance.OnException
  /// instead.
  /// </summary>
  private void TriggerCallersFBLoginDelegate(bool success)
  {
    if (onFacebookLoginComplete != null)
    {
      try
      {
        onFacebookLoginComplete(success);
      }
      catch(Exception e)
      {
        // Skipping one frame leaves this method out of the trace; the exception's own frames are
        // listed first and the frames of the current call path are appended after them.
        StackTrace stackTrace = new StackTrace(1,true);
        StackTrace otherTrace = new StackTrace(e,true);
        List<StackFrame> stackTraceAndOriginalTrace = otherTrace.GetFrames().ToList();
        stackTraceAndOriginalTrace.AddRange(stackTrace.GetFrames().ToList());
        Gluon.Instance.OnException(e, stackTraceAndOriginalTrace);
      }
    }
  }
  
	/// <summary>
	/// Receives the result of facebook.Login; on success it persists the Facebook identity and then
	/// starts the Gluon connection.
	/// </summary>
	public void OnFacebookLoggedIn (bool success)
	{
		Gluon.Instance.LogMessage("[FacebookFlow] OnFacebookLoggedIn callback called! Success = " + success, LogLevel.LOG_LEVEL_DEBUG);
    
		if (success)
		{
			Gluon.Instance.facebookId = facebook.id;
			Gluon.Instance.facebookName = facebook.name;
			
			// The auth token is logged only as "(empty)" or "(set)", so its value is never written
			// to the log.
			Gluon.Instance.LogMessage ("[FacebookFlow] Connecting to Edge with FB"+
                                       "\n[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId +
                                       "\n[FacebookFlow] auth: " + (String.IsNullOrEmpty(facebook.auth) ? "(empty)" : "(set)") +
                                       "\n[FacebookFlow] id: " + Gluon.Instance.facebookId +
                                       "\n[FacebookFlow] name: " + Gluon.Instance.facebookName +
                                       "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);
                                       
			// An empty Facebook id removes any stored id and name, so values left by an earlier
			// account do not survive; otherwise both keys are overwritten.
			if (String.IsNullOrEmpty (Gluon.Instance.facebookId))
			{
				if(PlayerPrefs.HasKey(Constants.FacebookIdString))
				{
					PlayerPrefs.DeleteKey(Constants.FacebookIdString);
				}
			
				if(PlayerPrefs.HasKey(Constants.FacebookNameString))
				{
					PlayerPrefs.DeleteKey(Constants.FacebookNameString);
				}
			}
			else
			{
				PlayerPrefs.SetString(Constants.FacebookIdString, Gluon.Instance.facebookId);
				PlayerPrefs.SetString(Constants.FacebookNameString, Gluon.Instance.facebookName);
			}
			
			// Flushes the preference changes to storage before the asynchronous Connect step
			// begins.
			PlayerPrefs.Save();
			
			if(registering)
			{
				Gluon.Instance.LogMessage("[FacebookFlow] Registering Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, 2);
				Gluon.Instance.Connect(OnConnectRegisterFacebook);
			}
			else
			{
				Gluon.Instance.LogMessage("[FacebookFlow] Authenticating Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, 2);
				Gluon.Instance.Connect(OnConnectAuthenticateFacebook);
			}
		}
		else
		{
			Gluon.Instance.LogMessage ("[FacebookFlow] OnFacebookLoggedIn Failed!", LogLevel.LOG_LEVEL_DEBUG);
			// On this path loginError is not changed, so the caller gets only the false flag and
			// whatever error Gluon.Instance already held.
			this.TriggerCallersFBLoginDelegate(false);
		}
	}
	  
  /// <summary>
  /// Handles the AuthenticateFacebookPlayer response. On success the server's values replace the
  /// client's login state; on failure the server's error is recorded.
  /// </summary>
  private void OnAuthenticated(AuthenticateFacebookPlayerMessage afpm)
  {
    Gluon.Instance.LogMessage ("[FacebookFlow] OnAuthenticated called!", LogLevel.LOG_LEVEL_INFO, 2);
    if (afpm.succeeded)
    {
      Gluon.Instance.LogMessage ("[FacebookFlow] Authenticate Facebook Successful!", LogLevel.LOG_LEVEL_INFO, 2);
      
      // The server's loginId replaces the one sent. Because it is no longer empty, a later
      // LoginFacebookPlayer call reuses it instead of falling back to PlayerPrefs or the device
      // id.
      Gluon.Instance.loginId = afpm.response.loginId;
      Gluon.Instance.session = afpm.response.session;
      Gluon.Instance.playerInfo.playerId = afpm.response.playerInfo.playerId;
      Gluon.Instance.playerInfo.nickName = afpm.response.playerInfo.nickName;
      Gluon.Instance.loginType = LoginType.FACEBOOK;
      
      PlayerPrefs.SetString(Constants.LastLoginTypeString, Constants.FacebookString);
      
      // An empty session removes the stored key rather than keeping an older session alongside the
      // new login.
      if (string.IsNullOrEmpty (afpm.response.session))
      {
        if(PlayerPrefs.HasKey(Constants.SessionString))
        {
          PlayerPrefs.DeleteKey(Constants.SessionString);
        }
      }
      else
      {
        PlayerPrefs.SetString(Constants.SessionString, afpm.response.session);
      }
      
      PlayerPrefs.Save();
      
      // The delegate runs only after the preferences are saved, so it can rely on the stored
      // session and login type.
      TriggerCallersFBLoginDelegate(true);
    }
    else
    {
      Gluon.Instance.LogMessage("[FacebookFlow] OnAuthenticated Failed!", LogLevel.LOG_LEVEL_INFO, 2);
      Gluon.Instance.LogMessage("[FacebookFlow] Error Type: " + afpm.response.errorType + "\nDescription: " + afpm.response.description , LogLevel.LOG_LEVEL_INFO, 2);
      
      // The error fields are set before the delegate fires, so the delegate can read loginError
      // and loginErrorDescription.
      Gluon.Instance.loginError = afpm.response.errorType;
      Gluon.Instance.loginErrorDescription = "AuthenticateFacebookPlayer error: " + afpm.response.description;
      
      this.TriggerCallersFBLoginDelegate (false);
    }
  }

  private void OnConnectAuthenticateFacebook(bool success)
  {
    if (success)
    {
      Gluon.Instance.LogMessage("[FacebookFlow] Connect success, now Authenticate FB player...", LogLevel.LOG_LEVEL_DEBUG);
      // Sends the current loginId, the Facebook token and id, and the gameId; the response is
      // routed to OnAuthenticated.
      Gluon.AuthenticateFacebookPlayer(Gluon.Instance.loginId, facebook.auth, facebook.id, "CLIENT_SECRET_PLACEHOLDER", Gluon.Instance.gameId, OnAuthenticated, null);
    }
    else
    {
      Gluon.Instance.LogMessage ("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
      
      // A more specific error already recorded during Connect is kept; SEND_ERROR is filled in
      // only when no error was set.
      if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
      {
        Gluon.Instance.loginError = ErrorType.SEND_ERROR;
        Gluon.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
      }
      
      TriggerCallersFBLoginDelegate (false);
    }
  }

  public void LoginFacebookPlayer(OnFacebookLoginCompleteDelegate oFA)
  {
    registering = false;
    onFacebookLoginComplete = oFA;
    
    //Look for Gluon stored Guid
    Gluon.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);
    
    // The loginId is chosen from three sources in turn: the in-memory value, then the stored
    // GluonLoginId, then the device identifier. For example, on a fresh install with nothing
    // stored, GetString returns an empty string, so the device identifier is used.
    if(String.IsNullOrEmpty(Gluon.Instance.loginId))
    {
      Gluon.Instance.loginId = PlayerPrefs.GetString(Constants.GluonLoginIdString);
    }
    if(String.IsNullOrEmpty(Gluon.Instance.loginId))
    {
      Gluon.Instance.loginId = SystemInfo.deviceUniqueIdentifier;
    }
    if(String.IsNullOrEmpty(Gluon.Instance.loginId))
    {
      // This only logs a warning; the flow continues and sends whatever loginId is set.
      Gluon.Instance.LogMessage("[FacebookFlow] Somehow we were unable to set the device id", LogLevel.LOG_LEVEL_WARN);
    }
  
		// When the wrapper is already signed in, Facebook login is skipped. The same persistence
		// steps as OnFacebookLoggedIn run here, and then the authenticate continuation is used
		// directly.
		if(facebook.status == FacebookStatus.COMPLETE)
		{
	    Gluon.Instance.LogMessage("[FacebookFlow] Already Logged In! Moving on to authenticating...", LogLevel.LOG_LEVEL_DEBUG);
      Gluon.Instance.facebookId = facebook.id;
      Gluon.Instance.facebookName = facebook.name;
      
      Gluon.Instance.LogMessage ("[FacebookFlow] Connecting to Edge with FB"+
                                       "\n[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId +
                                       "\n[FacebookFlow] auth: " + (String.IsNullOrEmpty(facebook.auth) ? "(empty)" : "(set)") +
                                       "\n[FacebookFlow] id: " + Gluon.Instance.facebookId +
                                       "\n[FacebookFlow] name: " + Gluon.Instance.facebookName +
                                       "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);
                                       
			if (String.IsNullOrEmpty (Gluon.Instance.facebookId))
			{
				if(PlayerPrefs.HasKey(Constants.FacebookIdString))
				{
					PlayerPrefs.DeleteKey(Constants.FacebookIdString);
				}
			
				if(PlayerPrefs.HasKey(Constants.FacebookNameString))
				{
					PlayerPrefs.DeleteKey(Constants.FacebookNameString);
				}
			}
			else
			{
				PlayerPrefs.SetString(Constants.FacebookIdString, Gluon.Instance.facebookId);
				PlayerPrefs.SetString(Constants.FacebookNameString, Gluon.Instance.facebookName);
			}
			
			PlayerPrefs.Save();
			
			Gluon.Instance.LogMessage("[FacebookFlow] Authenticating with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, 2);
	    Gluon.Instance.Connect(OnConnectAuthenticateFacebook);
	  }
		else
		{
			if(facebook != null)
			{
				Gluon.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
				// OnFacebookLoggedIn will see registering as false and take the authenticate path.
				facebook.Login(OnFacebookLoggedIn);
			}
		}
  }
  
  /// <summary>
  /// Same structure as OnAuthenticated for the RegisterFacebookPlayer response. Only the log level
  /// and the prefix of the error description differ.
  /// </summary>
  private void OnRegistered(RegisterFacebookPlayerMessage rfpm)
  {
    Gluon.Instance.LogMessage ("[FacebookFlow] OnRegistered called!", LogLevel.LOG_LEVEL_DEBUG, 2);
    if (rfpm.succeeded)
    {
      Gluon.Instance.LogMessage ("[FacebookFlow] Register Facebook Successful!", LogLevel.LOG_LEVEL_DEBUG, 2);
      
      // As in OnAuthenticated, the returned loginId, session and player info overwrite the values
      // held on Gluon.Instance.
      Gluon.Instance.loginId = rfpm.response.loginId;
      Gluon.Instance.session = rfpm.response.session;
      Gluon.Instance.playerInfo.playerId = rfpm.response.playerInfo.playerId;
      Gluon.Instance.playerInfo.nickName = rfpm.response.playerInfo.nickName;
      Gluon.Instance.loginType = LoginType.FACEBOOK;
      
      PlayerPrefs.SetString(Constants.LastLoginTypeString, Constants.FacebookString);
      
      if (string.IsNullOrEmpty (rfpm.response.session))
      {
        if(PlayerPrefs.HasKey(Constants.SessionString))
        {
          PlayerPrefs.DeleteKey(Constants.SessionString);
        }
      }
      else
      {
        PlayerPrefs.SetString(Constants.SessionString, rfpm.response.session);
      }
      
      PlayerPrefs.Save();
      
      TriggerCallersFBLoginDelegate(true);
    }
    else
    {
      Gluon.Instance.LogMessage("[FacebookFlow] OnRegistered Failed!", LogLevel.LOG_LEVEL_DEBUG);
      Gluon.Instance.LogMessage("[FacebookFlow] Error Type: " + rfpm.response.errorType + "\nDescription: " + rfpm.response.description , LogLevel.LOG_LEVEL_DEBUG);
      
      Gluon.Instance.loginError = rfpm.response.errorType;
      Gluon.Instance.loginErrorDescription = "RegisterFacebookPlayer error: " + rfpm.response.description;
      
      this.TriggerCallersFBLoginDelegate (false);
    }
  }
  
  private void OnConnectRegisterFacebook(bool success)
  {
    if (success)
    {
      Gluon.Instance.LogMessage("[FacebookFlow] Connect success, now Register FB player...", LogLevel.LOG_LEVEL_DEBUG);
      // Same arguments as the authenticate request, sent as a registration; the response is routed
      // to OnRegistered.
      Gluon.RegisterFacebookPlayer(Gluon.Instance.loginId, facebook.auth, facebook.id, "CLIENT_SECRET_PLACEHOLDER", Gluon.Instance.gameId, OnRegistered, null);
    }
    else
    {
      Gluon.Instance.LogMessage ("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
      
      // As in the authenticate path, an error already set by Connect takes precedence over the
      // generic SEND_ERROR.
      if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
      {
        Gluon.Instance.loginError = ErrorType.SEND_ERROR;
        Gluon.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
      }
      
      TriggerCallersFBLoginDelegate (false);
    }
  }

  /// <summary>
  /// Unlike LoginFacebookPlayer, this does not fill in Gluon.Instance.loginId from PlayerPrefs or
  /// the device id; the registration sends whatever loginId is currently set.
  /// </summary>
  public void RegisterFacebookPlayer(OnFacebookLoginCompleteDelegate oFA)
  {
    registering = true;
    onFacebookLoginComplete = oFA;
    
    Gluon.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);
    
		if(facebook.status == FacebookStatus.COMPLETE)
		{
      Gluon.Instance.facebookId = facebook.id;
      Gluon.Instance.facebookName = facebook.name;
      Gluon.Instance.LogMessage("[FacebookFlow] Already signed in to Facebook, ready to auth with:"+
                                       "\n[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId +
                                       "\n[FacebookFlow] auth: " + (String.IsNullOrEmpty(facebook.auth) ? "(empty)" : "(set)") +
                                       "\n[FacebookFlow] id: " + Gluon.Instance.facebookId +
                                       "\n[FacebookFlow] name: " + Gluon.Instance.facebookName +
                                       "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);
      
			if (String.IsNullOrEmpty (Gluon.Instance.facebookId))
			{
				if(PlayerPrefs.HasKey(Constants.FacebookIdString))
				{
					PlayerPrefs.DeleteKey (Constants.FacebookIdString);
				}
			
				if(PlayerPrefs.HasKey(Constants.FacebookNameString))
				{
					PlayerPrefs.DeleteKey(Constants.FacebookNameString);
				}
			}
			else
			{
				PlayerPrefs.SetString (Constants.FacebookIdString, Gluon.Instance.facebookId);
				PlayerPrefs.SetString (Constants.FacebookNameString, Gluon.Instance.facebookName);
			}
			
			PlayerPrefs.Save();
			
			Gluon.Instance.LogMessage("[FacebookFlow] Registering with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, 2);
			// An existing Facebook sign-in goes straight to Connect with the register
			// continuation.
			Gluon.Instance.Connect(OnConnectRegisterFacebook);
		}
		else
		{
			if(facebook != null)
			{
				Gluon.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
				// OnFacebookLoggedIn will see registering as true and connect with
				// OnConnectRegisterFacebook.
				facebook.Login(OnFacebookLoggedIn);
			}
		}
  }
}
