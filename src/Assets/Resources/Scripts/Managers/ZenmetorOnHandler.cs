using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Gluon;
#if (UNITY_ANDROID && !UNITY_EDITOR)
using GoogleWrapper;
#elif (UNITY_IOS && !UNITY_EDITOR)
using AppleWrapper;
#endif

using DynamicContent;

public class ZenmetorOnHandler : SingletonSpawningMonoBehaviour<ZenmetorOnHandler> {	
	
	public const int GET_SERVER_TIME_INTERVAL               = 60;
	public const int GET_GIFT_TIME_INTERVAL                 = 180;
	
	public static class Attributes {
		public static string PlayerHCGift                   = "player_hc_gift";
		
		public static HashSet<string> Gift = new HashSet<string>()
		{
			PlayerHCGift,
		};
	}
	
	private static ZenmetorOnHandlerData _data                   = null;
	public static ZenmetorOnHandlerData Data {
		get {
			if(_data == null) {
				_data                       = new ZenmetorOnHandlerData();
			}
			return _data;
		}
		private set { _data = value; }
	}
	
	public static void ResetData() {
		Data                        = null;
	}
	
	private static ZenmetorOnHandlerConfigs _configs             = null;
	public static ZenmetorOnHandlerConfigs Configs {
		get {
			if(_configs == null) {
				_configs                    = new ZenmetorOnHandlerConfigs();
			}
			return _configs;
		}
		private set { _configs = value; }
	}

	public static void ResetConfigs() {
		Configs                     = null;
	}
	
	public event Action<DisconnectReason> OnDisconnect;
	
	public void Reset() {
		IsAuthenticated             = false;
		Disconnected                = false;
		HasError                    = false;
	}
	
	public void Authenticate() {
		IsAuthenticated             = true;
		Disconnected                = false;
		HasError                    = false;
		
		if(SingletonSpawningMonoBehaviour<MainSingleton>.Exists) {
			MainSingleton.PlayerData.SetZenmetorOnPlayerId(PlayerId);
		}
	}
	
	public static string PlayerId {
		get {
			return SingletonSpawningMonoBehaviour<ZenmetorOnHandler>.Exists ? Gluon.Instance.playerInfo.playerId ?? string.Empty : string.Empty;
		}
	}
	
	public static PlayerInfo Player {
		get {
			return Gluon.Instance.playerInfo;
		}
	}
	
	private static ZenmetorOnActionQueue _queue;
	public  static ZenmetorOnActionQueue Queue {
		get {
			if(_queue == null) {
				_queue = new ZenmetorOnActionQueue();
			}
			return _queue;
		}
		private set { }
	}
	
	private void InitZenmetorOn() {
		ZenmetorOnHandler.Configs.ResetEnvironmentState();
		ZenmetorOnHandlerConfigs.EnvironmentState state = ZenmetorOnHandler.Configs.GetEnvironmentState();
		
		Gluon.Instance.InitGluon(
			  state.gameId,
			  null,
			  OnLogMessage,
			  OnDisconnected,
			  OnException,
			  state.endPoint,
			  2);
		
		Gluon.Instance.RemoveMailMessageCallback(OnMailMessageNotification);
		Gluon.Instance.AddMailMessageCallback(OnMailMessageNotification);
	}

	protected override void Initialize() {
		 base.Initialize();
		
		Queue = new ZenmetorOnActionQueue();
		InitZenmetorOn();

		StartAllCoroutines();
	}
	
	private void StartAllCoroutines() {
		StartCoroutine(Think());
		
		if(ServerTimeHelper.ServerTimeFromZenmetorOn) {
			StartCoroutine(ServerTimeUpdate());
		}
	}
	
	private void HardRestart() {
		DestroyInstance();
		Instance.Restart();
	}
	
	public void Restart() {
		Reset();
		StopAllCoroutines();
		InitZenmetorOn();

		StartAllCoroutines();
	}

	public static void Start() {
		if (Exists)
		{
			Instance.HardRestart();
		}
		else
		{
			Get();
		}
	}
	
	private void OnMailMessageNotification(MailMessageNotification notification) {
	}
	
	private void OnLogMessage(string message, LogLevel level, int systemId) {
		ZenmetorOnLogger.Log(level, "{0}: {1}", systemId, message);
	}
	
	public class IAPValidationLogger : LoggerSingleton<IAPValidationLogger> {
		public IAPValidationLogger() {
			SetLoggerName("ZenmetorOn.IAPValidation");
		}	
	}

	public bool HasError { get; private set; }							// True if any error occurred, since the last server response.
	public bool Disconnected { get; private set; }						// True if OnDisconnect was called, and we haven't reconnected yet.
	public bool IsAuthenticated { get; private set; }					// True if Authenticated, and OnDisconnect was not called.
		
	private void OnDisconnected(DisconnectReason reason, string description) {
		IsAuthenticated                     = false;
		Disconnected                        = true;
		
		if (reason != DisconnectReason.NONE)
			GameAnalytics.ReportNetworkError(reason.ToString());

		OnDisconnect.InvokeEvent(reason);
	}
	
	private void OnException(Exception e, List<System.Diagnostics.StackFrame> stack) {
	}
	
	public static void CheckZenmetorOnActionResult(ZenmetorOnActionResult result) {
		if(SingletonSpawningMonoBehaviour<ZenmetorOnHandler>.Exists
		&& null != result
		&& !result.Success) {
			
			if(result.errorType == ZenmetorOnActionResult.ErrorType.DCPNotAuthenticated
			|| result.errorType == ZenmetorOnActionResult.ErrorType.DCPNotUpToDate
			|| result.errorType == ZenmetorOnActionResult.ErrorType.DCPClientObsolete
			|| result.errorType == ZenmetorOnActionResult.ErrorType.EnvironmentNotFound
			|| result.errorType == ZenmetorOnActionResult.ErrorType.DCPUnknownState) {
				ZenmetorOnHandler.Instance.IsAuthenticated = false;
			}
			
			if(result.SetZenmetorOnError) {
				ZenmetorOnHandler.Instance.HasError = true;
			}
		}
	}
	
	private IEnumerator Think() {
		while(true) {
			if(!_updatedThisFrame) { Gluon.Instance.Think(); }
			_updatedThisFrame       = false;

			yield return null;
		}
	}
	private bool _updatedThisFrame          = false;

	private void UpdateThisFrame() {
		if(!_updatedThisFrame) {
			_updatedThisFrame       = true;
			Gluon.Instance.Think();
		}
	}

	private IEnumerator ServerTimeUpdate() {
		while(true) {
			if(ServerTimeHelper.UseServerTime()
			&& DateTime.MinValue == ServerTimeHelper.GetUtcTime()) {
				ZenmetorOnHandler.Queue.StartUniqueAction<GetServerTimeAction>(
					new GetServerTimeAction(true)
				);

				yield return new WaitForSeconds(GET_SERVER_TIME_INTERVAL);
			}
			else {
				yield return null;
			}
		}
	}
	
	public static IEnumerator GiftUpdate() {
		while(true) {
			if(!LevelRoot.IsGameplayStarted && !IAPProcessor.IsTransactionStarted()) {
				ZenmetorOnHandler.Queue.StartUniqueAction<GetGiftAction>(
					new GetGiftAction()
				);
				ZenmetorOnHandler.Queue.StartUniqueAction<DisconnectZenmetorOnAction>(
					new DisconnectZenmetorOnAction(false)		// Always close the socket after leaving game, which is more efficient 
															// than closing it after each action
				);
					
			}
			
			yield return DependencyRegistration.coroutineStarter.StartCoroutine(RegularCheck.WaitRealTimeSeconds(GET_GIFT_TIME_INTERVAL));
		}
	}

	///////////////////////
	// Debug Logging
	
	private void DebugPrintResponse(string context, AbstractGluonResponseMessage response) { }
	
	/// <summary>
	/// Signifies whether IAPs should be validated by ZenmetorOn.
	///
	/// Important:  This *must* be set to YES in all situations where IAPs are sold for real money.
	///             This should only be set to NO for debugging/testing.
	///
	/// This is a ***MARKETING/BUSINESS*** choice.
	///
	/// This API is subject to change in future versions.
	/// </summary>
	/// <value><c>true</c> if validate IA ps; otherwise, <c>false</c>.</value>
	public static bool ValidateIAPs {
		get {
			bool sIsValidationEnabled                               = true;
			ZenmetorOnHandlerConfigs.EnvironmentState key                = Configs.GetEnvironmentState();
			if (key != null)
			{
				sIsValidationEnabled                                = key.validateIAPs == "true";
			}
			return sIsValidationEnabled;
		}
		private set { }
	}
}
