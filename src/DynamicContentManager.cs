/*
 * Runs the content pipeline at boot and keeps watching for changes afterwards. Update stops any
 * running periodic check and starts UpdateCoroutine. The coroutine runs the forced-update check
 * and then an ETag check of the A/B testing file. It next tries a transactional update that
 * refreshes that file, then one that does not, then a fallback. Each successful path stores
 * abTestingResult and the pack, rebuilds dlcEntities and waits for a cache cleanup before
 * reporting Loaded. On success Update's wrapper creates a new RegularCheck, whose last result
 * NeedRebootAfterGameplay and ArePacksChanged read to decide whether content has moved on.
 */
namespace DynamicContent
{
	using Zenmetor.AssetBundles;
	using Zenmetor.DecisionTable;
	using Zenmetor.DynamicContentPipeline;
	using Zenmetor.AsyncOperations;
	using Zenmetor.AsyncOperations.Coroutines;
	using Zenmetor.DownloadableFiles;
	using Zenmetor.UnityBuildSystem;
	using System;
	using System.Collections;
	using System.IO;
	using System.Collections.Generic;
	using Object = UnityEngine.Object;
	using TextAsset = UnityEngine.TextAsset;
	using UnityEngine;
	using Networking = Zenmetor.Platform.Networking;

	public static class DynamicContentManager
    {
        /// <summary>
        /// The A/B file path embeds the build tag, so each build keeps its own cached copy under
        /// the persistent data path, named ABTesting-&lt;tag&gt;.xml. The coroutine starter and
        /// shared pack handler factory are captured once here, so DependencyRegistration must be
        /// filled before this type is first touched. Later changes to those two are not seen, while
        /// other DependencyRegistration members are read at each call.
        /// </summary>
        static DynamicContentManager()
        {
            eventListener = new KontagentBootEventListener(new KontagentEventSender());
            _abTestingLocalPath = Path.Combine(StorageManager.PersistentDataPath, string.Format("ABTesting-{0}.xml", BuildInfo.buildTag));
            _coroutineStarter = DependencyRegistration.coroutineStarter;
            _sharedPackHandlerFactory = DependencyRegistration.sharedPackHandlerFactory;
        }

        /// <summary>
        /// Replaced as a whole by GenerateDLCEntities after each successful update; it starts as an
        /// empty map.
        /// </summary>
        public static IDictionary<string, DLCEntity> dlcEntities 
        { 
            get 
            {
                return _dlcEntities;
            } 
            private set 
            {
                _dlcEntities = value;
            } 
        }

        private static IDictionary<string, DLCEntity> _dlcEntities = new Dictionary<string, DLCEntity>();

        /// <summary>
        /// Null until the first successful Update. A later Update stops it but keeps the reference
        /// until a new check replaces it, so after a failed run it still points at the stopped
        /// check.
        /// </summary>
        public static IRegularCheck currentCheck = null;

        /// <summary>
        /// Null until some update path succeeds; the Update wrapper passes an empty map to
        /// RegularCheck in that case.
        /// </summary>
        public static IDictionary<string, string> abTestingResult { get; private set; }

        private static ICoroutineStarter _coroutineStarter;
        private static Func<string, ISharedPackHandler> _sharedPackHandlerFactory;

        private static string _abTestingLocalPath;
        private static float checkInterval = 30.0f;

        /// <summary>
        /// Answers false while the boot scene is up or before any periodic check has a result.
        /// Otherwise it answers true when the forced-update status is Obsolete, or the index pack
        /// is not Loaded, or any custom config is stale locally while available remotely.
        /// </summary>
        public static bool NeedRebootAfterGameplay()
        {
            bool forceReboot = false;
            // GameObject.Find only finds active objects, so this is true only while an active
            // object named Boot exists.
            bool isBootBeingShown = GameObject.Find("Boot") != null;
            if (isBootBeingShown == false && currentCheck != null && currentCheck.lastCheckResult != null)
            {
                ICheckResult lastCheckResult = currentCheck.lastCheckResult;

                // The status is nullable; an unknown status never forces a reboot.
                if (lastCheckResult.forcedUpdateResult != null && lastCheckResult.forcedUpdateResult.status != null)
                {
                    bool shouldForceRebootBecauseOfForcedUpdate = lastCheckResult.forcedUpdateResult.status == ForcedUpdateStatus.Obsolete;
                    forceReboot = forceReboot || shouldForceRebootBecauseOfForcedUpdate;
                }

                if (lastCheckResult.indexPackCheckResult != null)
                {
                    bool isLoaded = lastCheckResult.indexPackCheckResult.state == SharedPackState.Loaded;
                    forceReboot = forceReboot || !isLoaded;
                }

                if (lastCheckResult.customConfigInfo != null)
                {
                    // For configs [up to date, stale and Available], the second entry sets
                    // forceReboot and the loop stops there. When an earlier check already set it,
                    // the loop breaks on the first entry.
                    for (int i = 0; i < lastCheckResult.customConfigInfo.Count; i++)
                    {
                        var c = lastCheckResult.customConfigInfo[i].checkResult;

                        forceReboot = forceReboot || (!c.isUpToDateLocally && c.remoteStatus == FileStatus.Available);
                        if (forceReboot)
                        {
                            break;
                        }
                    }
                }
            }

            return forceReboot;
        }

        /// <summary>
        /// Reports a change when the index pack is no longer Loaded. Otherwise it compares, for
        /// each downloadable-pack key present in both the current and the new A/B results, the
        /// variant parsed out of the old and new pack URLs. Keys missing from the new result are
        /// ignored.
        /// </summary>
        public static bool ArePacksChanged()
        {
            bool returnValue = false;
            if (currentCheck != null
                && currentCheck.lastCheckResult != null)
            {
                ICheckResult lastCheckResult = currentCheck.lastCheckResult;
                if (lastCheckResult.indexPackCheckResult != null)
                {
                    bool isLoaded = lastCheckResult.indexPackCheckResult.state == SharedPackState.Loaded;
                    returnValue = returnValue || !isLoaded;
                }

                if (!returnValue && lastCheckResult.newABTesting != null)
                {
                    foreach (KeyValuePair<string, string> variantPair in abTestingResult)
                    {
                        string newVariant;
                        if (variantPair.Key.EndsWith(AssetBundlePacksProvider.DOWNLOADABLE_PACK_POSTFIX)
                            && lastCheckResult.newABTesting.TryGetValue(variantPair.Key, out newVariant))
                        {
                            //extracting real variants ignoring urls
                            string bundle, oldVariant, newPackVariant;
                            // Only the variant parts are compared, so a URL that changes while
                            // keeping the same variant does not count as a change; the bundle
                            // output is overwritten and not compared.
                            PackHandlerFactory.ParseUrl(variantPair.Value, out bundle, out oldVariant);
                            PackHandlerFactory.ParseUrl(newVariant, out bundle, out newPackVariant);

                            if (oldVariant != newPackVariant)
                            {
                                returnValue = true;
                                break;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns at once; the result arrives later through dcpFinished, on the coroutine started
        /// below.
        /// </summary>
        public static void Update
        (
            string baseUrl,
            string buildTag,
            IList<string> abtestedConfigs,
            Func<string, ForcedUpdateStatus?, FileStatus?, Action<IForcedUpdateHandler>, IForcedUpdateHandler> forceUpdateHandlerFactory,
            Action<SharedPackState?, Exception> dcpFinished
        )
        {
            // Custom handler to create currentCheck upon completion
            var customFinishHandler = new Action<SharedPackState?, Exception> 
            (
                (SharedPackState? packstate, Exception exception) =>
                {
                    // The periodic check is built only on success, from the same base URL, build
                    // tag and configs, with the local A/B file path as its second argument.
                    if (exception == null)  // Success
                    {
                        var abTestingCheckUrl = ContentLayout.CreateUrlToABTesting(new string[] { baseUrl })[0];
                        var indexCheckUrl = _abTestingLocalPath;
                        var forcedUpdateCheckUrl = ContentLayout.CreateUrlToForcedUpdate(new string[] { baseUrl })[0];
                        var checkBuildTag = buildTag;
                        var intervalInSeconds = checkInterval;
                        var checkAbTestedConfigs = abtestedConfigs;
                        var checkAbTestingResult = abTestingResult == null ?
                            new Dictionary<string, string>() : abTestingResult;

                        currentCheck = new RegularCheck
                        (
                            abTestingCheckUrl,
                            indexCheckUrl,
                            forcedUpdateCheckUrl,
                            checkBuildTag,
                            intervalInSeconds,
                            checkAbTestedConfigs,
                            checkAbTestingResult,
                            DependencyRegistration.etaggedDownloadFactory,
                            DependencyRegistration.etaggedCheckFactory,
                            _sharedPackHandlerFactory,
                            _coroutineStarter
                        );
                    }

                    // Called after currentCheck is assigned, so the caller's callback already sees
                    // the new check.
                    dcpFinished(packstate, exception);
                }
            );

            // Stopping the old check first keeps it from polling alongside the new update run.
            if (currentCheck != null)
            {
                currentCheck.Stop();
            }

            _coroutineStarter.StartCoroutine(UpdateCoroutine(baseUrl, buildTag, abtestedConfigs, forceUpdateHandlerFactory, customFinishHandler));
        }

#region ForcedUpdate

#pragma warning disable 219
        /// <summary>
        /// Downloads the forced-update file step by step and records the outcome on the event. It
        /// then builds a handler from the update URL, the status and the online status, and polls
        /// it until it finishes. On a download exception the callback receives false plus that
        /// exception and no handler is created. A missing status is logged as a failure, but the
        /// handler still runs.
        /// </summary>
        private static IEnumerator UpdateForcedUpdate
        (
            string forcedUpdateUrl,
            string buildTag,
            Func<string, ForcedUpdateStatus?, FileStatus?, Action<IForcedUpdateHandler>, IForcedUpdateHandler> forceUpdateHandlerFactory,
            Action<bool, Exception> shouldContinueCallback
        )
        {
            // The event is opened before the download so the failure and success reports below
            // belong to it.
            var forcedUpdateEvent = eventListener.ForcedUpdateEvent(forcedUpdateUrl);

            IForcedUpdate forcedUpdate = new OldForcedUpdate(forcedUpdateUrl, buildTag, DependencyRegistration.downloadFactory, null);
            foreach (var step in forcedUpdate)
            {
                yield return step;
            }

            if (forcedUpdate.exception != null)
            {
                forcedUpdateEvent.Fail(forcedUpdate.exception, Networking.connectionStatus);
                shouldContinueCallback(false, forcedUpdate.exception);
                yield break;
            }
            else if (forcedUpdate.result.status.HasValue)
            {
                forcedUpdateEvent.Success(forcedUpdate.result.status.Value, Networking.connectionStatus);
            }
            else
            {
                forcedUpdateEvent.Fail(new NullReferenceException("Status Field in forcedUpdate.status field is null"), Networking.connectionStatus);
            }

            /// Run the forcedupdatehandler
            IForcedUpdateHandler forceUpdateHandler = forceUpdateHandlerFactory(
				forcedUpdate.result.updateUrl,
                forcedUpdate.result.status,
				forcedUpdate.result.onlineStatus,
				null);

            // Yielding null resumes the coroutine on the next frame, so this polls the handler
            // once per frame.
            while (!forceUpdateHandler.isFinished)
            {
                yield return null;
            }

            shouldContinueCallback(forceUpdateHandler.result.shouldContinue, forceUpdateHandler.exception);
        }
#pragma warning restore 219

#endregion ForcedUpdate

#region ABTesting

        /// <summary>
        /// Reads the bytes at _abTestingLocalPath, deserializes the XML decision table and solves
        /// it. The parameters come from the table's options, through a factory that combines
        /// persisted values with runtime ones, and the result is a string-to-string map. Errors are
        /// rethrown to the caller.
        /// </summary>
        private static IDictionary<string, string> GetABTestingFromFile(string filePath)
        {
            try
            {
                IDictionary<string, string> abTesting;
                // Both A/B helpers use this same cache file, so the persisted parameters they see
                // are the same.
                string storagePath = Path.Combine(StorageManager.PersistentDataPath, "PersistantParametersCache.dat");
                IParametersFactory parametersFactory = new PresetParametersFactory(
                                                        new PersistentPresetParametersFactory(
                                                            new ManagedParametersStorage(storagePath)),
                                                        new RuntimePresetParametersFactory());
                IDecisionTableSerializer decisionTableSerializer = new DecisionTableXmlSerializer();
                ISolver solver = new Solver();

                using (MemoryStream stream = new MemoryStream(StorageManager.ReadFromLocation(_abTestingLocalPath)))
                {
                    DecisionTable dt = decisionTableSerializer.Deserialize(stream);
                    abTesting = solver.Solve(dt, parametersFactory.Create(dt.options));
                }

                return abTesting;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same solving as GetABTestingFromFile, but from a stream the caller supplies. The stream
        /// is not disposed here, so the caller keeps ownership of it.
        /// </summary>
        private static IDictionary<string, string> GetABTestingFromStream(Stream stream)
        {
            try
            {
                IDictionary<string, string> abTesting;
                string storagePath = Path.Combine(StorageManager.PersistentDataPath, "PersistantParametersCache.dat");
                IParametersFactory parametersFactory = new PresetParametersFactory(
                                                        new PersistentPresetParametersFactory(
                                                            new ManagedParametersStorage(storagePath)),
                                                        new RuntimePresetParametersFactory());
                IDecisionTableSerializer decisionTableSerializer = new DecisionTableXmlSerializer();
                ISolver solver = new Solver();
                DecisionTable dt = decisionTableSerializer.Deserialize(stream);
                abTesting = solver.Solve(dt, parametersFactory.Create(dt.options));

                return abTesting;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

#endregion ABTesting

#region Update-methods

		/// <summary>
		/// Every path ends by calling dcpFinished once. A forced-update stop reports a null state
		/// plus an exception. The fallback's failure reports its exception. Each success reports
		/// Loaded with a null exception, and only after the cache cleanup has finished.
		/// </summary>
		private static IEnumerator UpdateCoroutine
		(
			string baseUrl, 
			string buildTag, 
			IList<string> abtestedConfigs,
            Func<string, ForcedUpdateStatus?, FileStatus?, Action<IForcedUpdateHandler>, IForcedUpdateHandler> forceUpdateHandlerFactory,
            Action<SharedPackState?, Exception> dcpFinished
		)
        {
            // Reset on each run so the flag reflects only this update.
            hasDownloadBeenStarted = false;

            bool forcedUpdateShouldContinue = false;
            Exception exception = null;

            // TickCount is in milliseconds, so the profile fields hold seconds. For example, 12000
            // ms stores 12.0 here; if TickCount reads 15500 at the end of this stage, the field
            // becomes 15.5 - 12.0 = 3.5 seconds.
            DynamicContentManagerUpdateTimeProfile1 = Environment.TickCount / 1000.0f;
            string forcedUpdateUrl = ContentLayout.CreateUrlToForcedUpdate(new string[] { baseUrl })[0];
            // Yielding the started coroutine waits for it to complete; the lambda writes the two
            // locals read just below.
            yield return _coroutineStarter.StartCoroutine(UpdateForcedUpdate(
                forcedUpdateUrl, 
                buildTag,
                forceUpdateHandlerFactory,
                (result, e)=>
                {
                    forcedUpdateShouldContinue = result;
                    exception = e;
                }));

            // A stop without an exception gets a synthetic "ForcedUpdate Stop" exception, so the
            // caller always receives a non-null exception when the pipeline halts here.
            if (exception != null || forcedUpdateShouldContinue == false)
            {
                if (exception == null)
                {
                    exception = new Exception("ForcedUpdate Stop");
                }
                dcpFinished(null, exception);
                yield break;
            }
            DynamicContentManagerUpdateTimeProfile1 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile1;

            //Update start
            DynamicContentManagerUpdateTimeProfile2 = Environment.TickCount / 1000.0f;

            // The first attempt's downloads go through this transaction, which is finalized only
            // after that update finishes without an exception.
            TransactionalEtaggedFiles transaction = new TransactionalEtaggedFiles("UpdateTransaction", DependencyRegistration.etaggedDownloadFactory);

            string urlToAbTesting = ContentLayout.CreateUrlToABTesting(new[] { baseUrl })[0];

            ITransactionEvent transactionEvent = eventListener.TransactionStarted(true);

            // Compares the remote A/B file against the local copy, using the ETag stored in the
            // .tag file beside it.
            IETaggedFileCheck abTestingFileCheck =
                DependencyRegistration.etaggedCheckFactory(urlToAbTesting, _abTestingLocalPath, _abTestingLocalPath + ".tag", null);
            foreach (var step in abTestingFileCheck)
            {
                yield return step;
            }
            DynamicContentManagerUpdateTimeProfile2 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile2;

            // Without a check result the remote status is taken as NoConnection, and that value is
            // passed to both transactional updates.
            FileStatus abRemoteStatus = FileStatus.NoConnection;
            if (abTestingFileCheck.result != null)
            {
                abRemoteStatus = abTestingFileCheck.result.remoteStatus;
            }

            // False only when a result exists, no local copy is cached and the remote file is not
            // Available. For example, with no cache and the server unreachable, the coroutine goes
            // straight to the fallback.
            var shouldStartWithAbTestingUpdate =
                abTestingFileCheck.result == null ||
                    abTestingFileCheck.result.isCachedLocally ||
                        abTestingFileCheck.result.remoteStatus == FileStatus.Available;

            if (shouldStartWithAbTestingUpdate)
            {
                // A failed ETag check skips both transactional attempts and goes to the fallback.
                if (abTestingFileCheck.exception == null)
                {
                    // A local copy that is already current skips the refreshing attempt and goes
                    // straight to the attempt below that does not update the A/B file.
                    if (!abTestingFileCheck.result.isUpToDateLocally)
                    {
                        TransactionalUpdate transactionalUpdate =
                            new TransactionalUpdate(
                                urlToAbTesting,
                                _abTestingLocalPath,
                                true,
                                abtestedConfigs,
                                buildTag,
                                transaction,
                                DependencyRegistration.packListHandlerFactory,
                                DependencyRegistration.etaggedCheckFactory,
                                null,
                                DependencyRegistration.coroutineStarter,
                                eventListener,
                                abRemoteStatus);

                        DynamicContentManagerUpdateTimeProfile3 = Environment.TickCount / 1000.0f;
                        while (!transactionalUpdate.isFinished)
                        {
                            // ORed every frame, so once any attempt reports a download, the flag
                            // stays true for this run.
                            hasDownloadBeenStarted |= transactionalUpdate.hasDownloadBeenStarted;
                            yield return null;
                        }
                        DynamicContentManagerUpdateTimeProfile3 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile3;

                        if (transactionalUpdate.exception == null)
                        {
                            var finalizeExcepted = false;
                            try
                            {
                                // When finalizing throws, the failure is recorded and control
                                // falls through to the second attempt instead of reporting
                                // success.
                                transaction.FinalizeTransaction();
                                transaction = null;
                                transactionEvent.Success();
                            }
                            catch (Exception e)
                            {
                                transactionEvent.Fail(e);
                                finalizeExcepted = true;
                            }
                            if (!finalizeExcepted)
                            {
                                // Results are stored before the cleanup, and dcpFinished fires
                                // only after the cleanup finishes, so the callback sees the new
                                // state.
                                abTestingResult = transactionalUpdate.result.abTesting;
                                _pack = transactionalUpdate.result.pack;
                                GenerateDLCEntities(_pack);

                                //Cleanup transaction
                                var cleanupOperation = DependencyRegistration.cacheManager.CleanUp(AssetBundlePacksProvider.GetAllPackUrls(), null);
                                while (!cleanupOperation.isFinished)
                                    yield return null;

                                dcpFinished(SharedPackState.Loaded, null);
                                yield break;
                            }
                        }
                        else
                        {
                            // Update start failed
                            transactionEvent.Fail(transactionalUpdate.exception);
                        }
                    }
                    // Reached when the local A/B file is current or the first attempt or its
                    // finalize failed. A fresh transaction and a fresh event, flagged false, are
                    // used, and the earlier transaction is left unfinalized.
                    DynamicContentManagerUpdateTimeProfile4 = Environment.TickCount / 1000.0f;
                    transaction = new TransactionalEtaggedFiles("UpdateTransaction", DependencyRegistration.etaggedDownloadFactory);
                    transactionEvent = eventListener.TransactionStarted(false);
                    TransactionalUpdate transactionalUpdateWithoutABTestingUpdate =
                        new TransactionalUpdate(
                            urlToAbTesting,
                            _abTestingLocalPath,
                            false,
                            abtestedConfigs,
                            buildTag,
                            transaction,
                            DependencyRegistration.packListHandlerFactory,
                            DependencyRegistration.etaggedCheckFactory,
                            null,
                            DependencyRegistration.coroutineStarter,
                            eventListener,
                            abRemoteStatus);
                    while (!transactionalUpdateWithoutABTestingUpdate.isFinished)
                    {
                        hasDownloadBeenStarted |= transactionalUpdateWithoutABTestingUpdate.hasDownloadBeenStarted;
                        yield return null;
                    }
                    DynamicContentManagerUpdateTimeProfile4 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile4;

                    // Same success handling as the first attempt: finalize, store the results,
                    // rebuild the entities, clean up, then report Loaded.
                    if (transactionalUpdateWithoutABTestingUpdate.exception == null)
                    {
                        var finalizeExcepted = false;
                        try
                        {
                            transaction.FinalizeTransaction();
                            transaction = null;
                            transactionEvent.Success();
                        }
                        catch (Exception e)
                        {
                            finalizeExcepted = true;
                            transactionEvent.Fail(e);
                        }
                        if (!finalizeExcepted)
                        {
                            abTestingResult = transactionalUpdateWithoutABTestingUpdate.result.abTesting;
                            _pack = transactionalUpdateWithoutABTestingUpdate.result.pack;
                            GenerateDLCEntities(_pack);

                            //Cleanup transaction
                            var cleanupOperation = DependencyRegistration.cacheManager.CleanUp(AssetBundlePacksProvider.GetAllPackUrls(), null);
                            while (!cleanupOperation.isFinished)
                                yield return null;

                            dcpFinished(SharedPackState.Loaded, null);
                            yield break;
                        }
                    }
                    else
                    {
                        // Update start without ABTesting failed
                        transactionEvent.Fail(transactionalUpdateWithoutABTestingUpdate.exception);
                    }
                }
            }

            //fallback
            DynamicContentManagerUpdateTimeProfile5 = Environment.TickCount / 1000.0f;
            // Last resort, reached when the A/B check was skipped or failed or both attempts
            // failed. It uses the shared pack handler factory captured at type initialization.
            FallBackUpdate fallback = new FallBackUpdate("ABTesting", _sharedPackHandlerFactory, null, DependencyRegistration.coroutineStarter);
            while (!fallback.isFinished)
                yield return null;
            
            if (fallback.exception != null)
            {
                dcpFinished(null, fallback.exception);
                // The duration is recorded after the failure callback has already run.
                DynamicContentManagerUpdateTimeProfile5 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile5;
                yield break;
            }
                
            abTestingResult = fallback.result.abTesting;
            _pack = fallback.result.pack;
            GenerateDLCEntities(_pack);

            //Cleanup transaction
            {
                var cleanupOperation = DependencyRegistration.cacheManager.CleanUp(AssetBundlePacksProvider.GetAllPackUrls(), null);
                while (!cleanupOperation.isFinished)
                    yield return null;
            }

            dcpFinished(SharedPackState.Loaded, null);
            DynamicContentManagerUpdateTimeProfile5 = Environment.TickCount / 1000.0f - DynamicContentManagerUpdateTimeProfile5;
            yield break;
        }

#endregion Update-methods

        /// <summary>
        /// True when any transactional update in the latest run reported that a download started.
        /// </summary>
        public static bool hasDownloadBeenStarted { get; private set; }

        /// <summary>
        /// Each field holds a start timestamp in seconds while its stage runs, and the elapsed
        /// seconds afterwards.
        /// </summary>
        public static float DynamicContentManagerUpdateTimeProfile1 = 0;
        public static float DynamicContentManagerUpdateTimeProfile2 = 0;
        public static float DynamicContentManagerUpdateTimeProfile3 = 0;
        public static float DynamicContentManagerUpdateTimeProfile4 = 0;
        public static float DynamicContentManagerUpdateTimeProfile5 = 0;

        /// <summary>
        /// Pack from the latest successful path, passed on to GenerateDLCEntities.
        /// </summary>
        private static IPack _pack = null;

        //DLCExpiration
        private static void GenerateDLCEntities(IPack pack)
        {
            try
            {
                DLCEntityBinReader reader = new DLCEntityBinReader();
                TextAsset text = AssetBundles.Load<Object>("Assets/Configs/XML/DLCEntities.xml") as TextAsset;
                var buffer = text.bytes;

                var nodes = reader.Read(buffer);
                var processor = new DLCEntityProcessor(nodes);
                dlcEntities = processor.Flatten();
            }
            catch (Exception)
            {
                dlcEntities = new Dictionary<string, DLCEntity>();
            }
        }

        /// <summary>
        /// Receives forced-update and transaction events. It is created in the static constructor
        /// and is publicly replaceable.
        /// </summary>
        public static IBootEventListener eventListener;
    }
}
