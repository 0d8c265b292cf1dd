/*
 * Loads an analytics configuration from a downloaded file, falling back to a bundled resource. If
 * the configuration turns the service on, it creates an Android analytics client and starts
 * geolocation once that client reports a user ID. Init starts a 3-second realtime delay and a
 * config fetch side by side. Whichever finishes first calls InitLate, which reads the config and
 * tries to create the client exactly once. Every Log method checks IsInitialized, which can also
 * run InitLate, and drops the call when no client exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Zenmetor.ZenmetorAnalytic;
using Zenmetor.Geolocation;


public static class ZenmetorAnalytics
{
    public class ZenmetorAnalyticsState
    {
        public string turn;

        public AWSRegion region;
        public string accountId;
        public string identityPoolId;
        public string unauthRoleArn;
        public string authRoleArn;
        public string streamName;
        public string appName;
        public string environment;
        public string geolocationUrl;

		public ZenmetorAnalyticsState()
		{
		}
        
        public override string ToString()
        {
            return string.Format("region: {0};\naccountId: {1};\nidentityPoolId: {2};\nunauthRoleArn: {3};\nauthRoleArn: {4};\nstreamName: {5};\nappName: {6};\nenvironment: {7};\ngeolocationUrl: {8};\nturn On: {9}",
                region, accountId, identityPoolId, unauthRoleArn, authRoleArn, streamName, appName, environment, geolocationUrl, IsTurnedOn);
        }

        /// <summary>
        /// True only when turn is exactly "On"; the comparison is case-sensitive.
        /// </summary>
        public bool IsTurnedOn { get { return this.turn == "On"; } }
    }

    private class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName( "App.ZenmetorAnalytics" );
        }
    }

    /// <summary>
    /// Polls on each update until the client reports a non-empty user ID, then starts geolocation
    /// and finishes. It keeps waiting for as long as the ID is null or empty.
    /// </summary>
    private class InitGeolocationAction : ActionUpdatable
    {
        public InitGeolocationAction() : base() { }

        protected override void Update()
        {
            if (actionState == ActionState.Started && !string.IsNullOrEmpty(ZenmetorAnalytics.GetUserID()))
            {
                ZenmetorAnalytics.InitGeolocation();
                Finish();
            }
        }
    }

	private class GetConfigAction : GameAction
	{
		/// <summary>
		/// MUST_BE skips the server entirely if a readable config already exists.
		/// SHOULD_BE_UPTODATE and MUST_BE use the same download rule after the check.
		/// MUST_BE_UPTODATE downloads whenever the remote file is available.
		/// </summary>
		public enum Mod
		{
			MUST_BE_UPTODATE,
			SHOULD_BE_UPTODATE,
            MUST_BE
		}
		private string _fromPath;
		private string _toPath;
		private Mod _mod;
		
		private DynamicContent.IETaggedFile _config;

		/// <summary>
		/// Becomes true only when a download callback arrives while the action is still started.
		/// </summary>
		public bool ConfigWasChanged { get; private set; }

		public GetConfigAction( Mod mod ) : base()
		{
			_mod = mod;
		}
		
		public override void Start()
		{
			ConfigWasChanged = false;

			base.Start();
            
			_fromPath = DLCConfigsHelper.ServerFilePath(ZenmetorAnalytics.ConfigName);
			_toPath = DLCConfigsHelper.LocalFilePath(ZenmetorAnalytics.ConfigName);

            // CheckConfig decodes the local file or the bundled resource. Under MUST_BE, a
            // readable config ends the action here with no server check.
            bool wasInited = CheckConfig();

            if (_mod == Mod.MUST_BE && wasInited)
            {
                Finish();
                return;
            }

            _config = DynamicContent.ETaggedFileFactory.Produce(_fromPath, _toPath);
            // The check reports back asynchronously to Handle_CheckFinished, which decides whether
            // to download.
            _config.Check(Handle_CheckFinished);
		}

		private void Handle_CheckFinished(DynamicContent.IETaggedFileCheck check)
		{
            // Ignores callbacks that arrive after the action has left the started state.
            if (actionState != ActionState.Started) return;

            bool wasInited = CheckConfig();
			
            // A failed check finishes without downloading, and whatever config is readable stays
            // in use.
            if (check.exception != null)
            {
                Finish();
                return;
            }
            
            // no need to download anything
            if (check.result.isUpToDateLocally && wasInited)
            {
                Finish();
                return;
            }

            switch (_mod)
            {
                // Reached when the local copy is stale or unreadable. It downloads if the server
                // has the file, even when the local copy is readable but stale.
                case Mod.MUST_BE_UPTODATE:                    
                if (check.result.remoteStatus == Zenmetor.DownloadableFiles.FileStatus.Available)
                    StartDownloading();
                else
                {
                    Finish();
                }
                
                break;
                
                case Mod.SHOULD_BE_UPTODATE:
                // An up-to-date but unreadable local copy still downloads. A readable but stale
                // copy downloads only if the server has the file.
                if (!wasInited || (!check.result.isUpToDateLocally && check.result.remoteStatus == Zenmetor.DownloadableFiles.FileStatus.Available))
                {
                    StartDownloading();
                }
                else
                {
                    Finish();
                }
                break;


                case Mod.MUST_BE:
                if (!wasInited || (!check.result.isUpToDateLocally && check.result.remoteStatus == Zenmetor.DownloadableFiles.FileStatus.Available))
                {
                    StartDownloading();
                }
                else
                {
                    Finish();
                }
                break;
            }
		}

		private void StartDownloading()
		{
			_config.Download(Handle_DownloadFinished);
		}

		private void Handle_DownloadFinished(DynamicContent.IETaggedFileDownload download)
		{
            if (actionState != ActionState.Started) return;

			// Set before re-reading the config, whatever that read returns.
			ConfigWasChanged = true;
			
            bool configWasLoaded = CheckConfig();

			Finish();
		}
	}

    /// <summary>
    /// Holds a {0} placeholder and is passed unformatted to the DLCConfigsHelper path methods.
    /// </summary>
    public static readonly string ConfigName = "ZenmetorAnalytics{0}.txt";
    /// <summary>
    /// _wasInit records that Init ran. _wasInitLate records the single attempt to build the client;
    /// after that attempt, a missing client is never retried.
    /// </summary>
    private static bool _wasInitLate = false;
    private static bool _wasInit = false;
    
    private static Locator _geolocationLocator;

    private static IZenmetorAnalytic _analyticsClient;

    public static void Init()
    {
        if (_wasInit) return;

        // Both actions report to Handle_InitOnFinish. The first to finish builds the client from
        // whatever config is readable at that moment, and the later call to InitLate does nothing.
        ActionRealtimeDelay initDelay = new ActionRealtimeDelay(3.0f);
        initDelay.OnFinish += Handle_InitOnFinish;
        initDelay.Start();

		
        GetConfigAction configSession = new GetConfigAction(GetConfigAction.Mod.SHOULD_BE_UPTODATE);
		configSession.OnFinish += Handle_InitOnFinish;
        configSession.Start();

        _wasInit = true;
    }

    public static void LogIAP(int PriceInUSCents, string productId, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData)
    {
        if (!IsInitialized) return;

        _analyticsClient.LogIAP(PriceInUSCents, productId, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame, userData);
    }

    public static void LogTutorialStepComplete(string stepName, int stepNumber, int secondsInGame, Dictionary<string, object> userData)
    {
        if (!IsInitialized) return;

        _analyticsClient.LogTutorialStepComplete(stepName, stepNumber, secondsInGame, userData);
    }

    public static void LogMissionResolution(Zenmetor.ZenmetorAnalytic.MissionResolution resolution, string failureReason, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData)
    {

        if (!IsInitialized) return;

        _analyticsClient.LogMissionResolution(resolution, failureReason, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame, userData);
    }

    public static void LogCurrencySink(int cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory, string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData)
    {
        if (!IsInitialized) return;

        // Only item is passed through FixParam here; every other string goes through unchanged.
        item = Utils.FixParam(item);

        _analyticsClient.LogCurrencySink(cost, currency, thirdCurrencyName, item, itemCategory, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame, userData);
    }

    public static void LogCurrencySource(int cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType,  string missionId, string missionType, string tier, int HCBalance, int SCBalance, int secondsInGame, Dictionary<string, object> userData)
    {
        if (!IsInitialized) return;

        _analyticsClient.LogCurrencySource(cost, currency, thirdCurrencyName, source, sourceType, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame, userData);
    }

    public static void LogEvent(string name, string st1, string st2, string st3, int level, int val)
    {
        if (!IsInitialized) return;

        // Sends null data, and only name is passed through FixParam.
        name = Utils.FixParam(name);

        _analyticsClient.LogEvent(name, st1, st2, st3, level, val, null);
    }

    /// <summary>
    /// For entries a=1 and b=2 this yields "{ data: a='1', b='2',  }". For null data it yields an
    /// empty builder. A null value throws on ToString.
    /// </summary>
    private static StringBuilder GetDataString(Dictionary<string, object> data)
    {
        var sb = new StringBuilder(string.Empty);
        if (data != null)
        {
            sb.Append("{ data: ");
            foreach (var pair in data)
                sb.Append(string.Format("{0}='{1}', ", pair.Key, pair.Value.ToString()));
            sb.Append(" }");
        }
        return sb;
    }

    public static void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, object> data)
    {
        if (!IsInitialized) return;

        name = Utils.FixParam(name);

        _analyticsClient.LogEvent(name, st1, st2, st3, level, val, data);
    }

    /// <summary>
    /// Before Init, InitLate does nothing and this returns false. After Init, the first check
    /// builds the client from the config readable at that moment, even if neither action has
    /// finished.
    /// </summary>
    private static bool IsInitialized { get { if (!_wasInitLate) InitLate(); return null != _analyticsClient; } }

    public static string GetUserID()
    {
        // Null until the client exists, which keeps InitGeolocationAction waiting.
        return _analyticsClient != null ? _analyticsClient.GetUserID() : null;
    }

    public static ZenmetorAnalyticsState CurrentState { get; private set; }
    /// <summary>
    /// With no readable state or the service turned off, _analyticsClient and CurrentState stay
    /// null, and every Log call is dropped. The Android client is created whatever the platform.
    /// </summary>
    private static void TryCreateAnalyticsClient()
    {
		ZenmetorAnalyticsState state = GetState();

        if (state != null && state.IsTurnedOn)
        {
            _analyticsClient = new Zenmetor.ZenmetorAnalytic.AnalyticsClientAndroid();

            // init geolocation
            new InitGeolocationAction().Start();

            CurrentState = state;
        }
    }

    public static void InitGeolocation()
    {
        // Reads geolocationUrl from a fresh GetState call rather than from CurrentState.
        _geolocationLocator = new Locator(GetState().geolocationUrl);
        _geolocationLocator.Start();
    }

    private static void InitLate()
    {
        if (_wasInit && !_wasInitLate)
        {
            TryCreateAnalyticsClient();
            _wasInitLate = true;
        }
    }

    private static void Handle_InitOnFinish(GameAction cmd)
    {
        // Unsubscribes so that each action triggers InitLate at most once.
        cmd.OnFinish -= Handle_InitOnFinish;
        InitLate();
    }
    
    public static bool CheckConfig()
    {
        return GetState() != null;
    }

    public static ZenmetorAnalyticsState GetState()
    {
        ZenmetorAnalyticsState result = null;
        try
        {
            // Any exception from reading or decoding the downloaded file falls through to the
            // bundled resource. A null result that does not throw is returned as it is.
            result = Zenmetor.JSON.JSONCodec.Decode<ZenmetorAnalyticsState>(System.Text.Encoding.UTF8.GetString(StorageManager.ReadFromLocation(DLCConfigsHelper.LocalFilePath(ConfigName))));
        }
        catch (Exception)
        {
            var configPath = DLCConfigsHelper.ResourcesFilePath(ConfigName);
            
            var localRes = ResourcesManager.Load<TextAsset>(configPath);
            
            // A missing or empty resource yields null. An exception while decoding the resource
            // reaches the caller.
            if((localRes == null) || (localRes.bytes.Length == 0))
            {
                return result;
            }
            else
                result = Zenmetor.JSON.JSONCodec.Decode<ZenmetorAnalyticsState>(localRes.text);
            
            ResourcesManager.Unload(localRes);
        }
        return result;
    }
}
