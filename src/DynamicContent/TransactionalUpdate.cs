/*
 * Runs an update as a coroutine. It first gets the A/B testing decision table, either by
 * downloading it through the transaction object passed in or by reading the stored local copy, and
 * resolves it into settings. It then checks each A/B tested config and adds stale ones to the same
 * transaction. Last, it loads or downloads the index pack named by the settings. Each stage
 * reports success or failure to the event listener, and the first failure ends the operation
 * through Finish with an exception. Static fields record how long each of five stages took.
 */
using Zenmetor.AsyncOperations.Coroutines;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.Platform;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    public class TransactionalUpdate : IUpdateOperation
    {
        private string _abTestingUrl;
        private string _abTestingLocalPath;
        private Action<IUpdateOperation> _onFinish;
        private TransactionalEtaggedFiles _transaction;
        private bool _updateNeeded;
        private IList<string> _abTestedConfigs;
        private Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> _filecheckFactory;
        private Func<IList<string>, IPackListHandler> _packListHandlerFactory;
        /// <summary>
        /// Only reported to the event listener; no branch depends on it.
        /// </summary>
        private Zenmetor.DownloadableFiles.FileStatus _abTestingStatus;
        private string _buildTag;
        private IBootEventListener _eventListener;

        /// <summary>
        /// Stage timings in seconds, from Environment.TickCount milliseconds divided by 1000. Each
        /// field first holds the start time and is then overwritten with the elapsed time; a start
        /// at 12,000 ms and an end at 12,350 ms leave 0.35. Stage 1 or stage 2 is set, depending on
        /// how the A/B testing data is obtained.
        /// </summary>
        public static float TransactionalUpdateProfileTime1 = 0;
        public static float TransactionalUpdateProfileTime2;
        public static float TransactionalUpdateProfileTime3;
        public static float TransactionalUpdateProfileTime4;
        public static float TransactionalUpdateProfileTime5;

        public TransactionalUpdate(string abTestingUrl,
            string abTestingLocalPath,
            bool updateNeeded,
            IList<string> abTestedConfigs,
            string buildTag,
            TransactionalEtaggedFiles transaction,
            Func<IList<string>, IPackListHandler> packListHandlerFactory,
            Func<String, String, String, Action<IETaggedFileCheck>, IETaggedFileCheck> filecheckFactory,
            Action<IUpdateOperation> onFinish,
            ICoroutineStarter coroutineStarter,
            IBootEventListener eventListener,
            Zenmetor.DownloadableFiles.FileStatus abTestingStatus)
        {
            _abTestingUrl = abTestingUrl;
            _abTestingLocalPath = abTestingLocalPath;
            _transaction = transaction;
            _updateNeeded = updateNeeded;
            _onFinish = onFinish;
            _abTestedConfigs = abTestedConfigs;
            _filecheckFactory = filecheckFactory;
            _packListHandlerFactory = packListHandlerFactory;
            _buildTag = buildTag;
            _eventListener = eventListener;
            _abTestingStatus = abTestingStatus;
            (coroutineStarter as ICoroutineStarter).StartCoroutine(TransactionalUpdateRoutine());
        }
         
        /// <summary>
        /// Becomes true as soon as any file, including the A/B testing file, is added to the
        /// transaction; it stays false if every file came from local copies.
        /// </summary>
        public bool hasDownloadBeenStarted { get; private set; }

        /// <summary>
        /// Resolves the table as FallBackUpdate does, except that the runtime presets are wrapped
        /// in DD2RuntimePresetParametersFactory. Any failure reaches the caller.
        /// </summary>
        private IDictionary<string, string> GetABTestingFromStream(Stream stream)
        {
            try
            {
                string pathToCache = Path.Combine(StorageManager.PersistentDataPath, "PersistantParametersCache.dat");
                Zenmetor.DecisionTable.IParametersFactory parametersFactory = new Zenmetor.DecisionTable.PresetParametersFactory(
                    new Zenmetor.DecisionTable.PersistentPresetParametersFactory(new Zenmetor.DecisionTable.ManagedParametersStorage(pathToCache)),
                    new DD2RuntimePresetParametersFactory(new Zenmetor.DecisionTable.RuntimePresetParametersFactory())
                    );

                Zenmetor.DecisionTable.IDecisionTableSerializer serializer = new Zenmetor.DecisionTable.DecisionTableXmlSerializer();
                Zenmetor.DecisionTable.ISolver solver = new Zenmetor.DecisionTable.Solver();

                Zenmetor.DecisionTable.DecisionTable table = serializer.Deserialize(stream);
                IDictionary<string, string> resolved = solver.Solve(table, parametersFactory.Create(table.options));                

                return resolved;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public IEnumerator TransactionalUpdateRoutine()
        {
            Stream abStream = null;


            // This event gets either a Fail or a Success call, never both, once the A/B testing
            // stage ends.
            IABTestingEvent abTestingEvent = _eventListener.ABTestingEvent(_abTestingUrl);
            // When an update is needed the A/B testing file is always downloaded; otherwise the
            // stored copy is read.
            if (_updateNeeded)
            {
                TransactionalUpdateProfileTime1 = Environment.TickCount / 1000f;
                hasDownloadBeenStarted = true;

                // The returned enumerator is stepped by hand, passing on each value it yields so
                // this coroutine waits on the same things; a failure is then read from
                // _transaction.exception.
                var operation = _transaction.AddFileToTransaction(_abTestingUrl, _abTestingLocalPath, _abTestingLocalPath + ".tag");
                while (operation.MoveNext())
                    yield return operation.Current;
                
                if (_transaction.exception != null)
                {
                    abTestingEvent.Fail(_transaction.exception, _abTestingStatus, Networking.connectionStatus);
                    Finish(null, null, new Exception("Failed To update abtesting"));
                    yield break;
                }
                // The A/B testing data is taken from the transaction as a stream rather than read
                // from the local path.
                abStream = _transaction.GetDownloadedData(_abTestingUrl);
                TransactionalUpdateProfileTime1 = Environment.TickCount / 1000f - TransactionalUpdateProfileTime1;
            }
            else
            {
                TransactionalUpdateProfileTime2 = Environment.TickCount / 1000f;
                try
                {
                    // A missing or unreadable stored file fails the operation.
                    byte[] bytes = StorageManager.ReadFromLocation(_abTestingLocalPath);
                    abStream = new MemoryStream(bytes);
                }
                catch (Exception e)
                {
                    abTestingEvent.Fail(e, _abTestingStatus, Networking.connectionStatus);
                    if (abStream != null)
                        abStream.Dispose();
                    Finish(null, null, new Exception("Failed To update abtesting"));
                    yield break;
                }
                TransactionalUpdateProfileTime2 = Environment.TickCount / 1000f - TransactionalUpdateProfileTime2;
            }

            TransactionalUpdateProfileTime3 = Environment.TickCount / 1000f;
            IDictionary<string, string> newABTesting;            
            try
            {
                // The finally block disposes the stream on both success and failure, after the
                // catch has already called Finish.
                newABTesting = GetABTestingFromStream(abStream);
            }
            catch (Exception e)
            {
                abTestingEvent.Fail(e, _abTestingStatus, Networking.connectionStatus);
                Finish(null, null, new Exception("Failed To update abtesting"));
                yield break;
            }
            finally
            {
                if (abStream != null)
                    abStream.Dispose();
            }
            // The source is reported as Online or Cached according to _updateNeeded. The lookup
            // throws if the solver's transition history key is absent from the settings.
            abTestingEvent.Success(_updateNeeded ? ABTestingSource.Online : ABTestingSource.Cached, _abTestingStatus, Networking.connectionStatus, newABTesting[Zenmetor.DecisionTable.Solver.TRANSITION_HISTORY_KEY]);
            TransactionalUpdateProfileTime3 = Environment.TickCount / 1000f - TransactionalUpdateProfileTime3;

            TransactionalUpdateProfileTime4 = Environment.TickCount / 1000f;
            // Configs whose UrlTo_ key is missing are skipped without any event; every other
            // config gets one event, which ends in exactly one Success or Fail below.
            foreach (var fileName in _abTestedConfigs)
            {
                string url = String.Empty;
                string localPath;
                try
                {
                    url = newABTesting["UrlTo_" + fileName];
                    localPath = Path.Combine(StorageManager.TemporaryCachePath, _buildTag + "_" + fileName);
                }
                catch (Exception ex)
                {
                    continue;
                }

                IConfigEvent configEvent = _eventListener.ConfigDownloadStarted(fileName);

                string tagPath = localPath + ".tag";
                var filecheck = _filecheckFactory(url, localPath, tagPath, null);
                while (!filecheck.isFinished)
                    yield return null;

                // A failed check ends the whole operation, and the event is given the NoConnection
                // status.
                if (filecheck.exception != null)
                {
                    configEvent.Fail(url, filecheck.exception, Zenmetor.DownloadableFiles.FileStatus.NoConnection, Networking.connectionStatus);
                    Finish(null, null, new Exception(string.Format("Failed to check custom config, url {0}, localPath {1}", url, localPath)));
                    yield break;
                }
                                
                // Online mode keeps a config only if its local copy is up to date; anything else,
                // even a cached copy, is downloaded and reported as Online.
                if (_updateNeeded)
                {
                    if (filecheck.result.isUpToDateLocally)
                    {
                        configEvent.Success(url, ConfigSource.Online, filecheck.result.remoteStatus, Networking.connectionStatus);
                        continue;
                    }
                    hasDownloadBeenStarted = true;
                    var operation = _transaction.AddFileToTransaction(url, localPath, tagPath);
                    while (operation.MoveNext())
                        yield return operation.Current;
                    if (_transaction.exception != null)
                    {
                        configEvent.Fail(url, _transaction.exception, Zenmetor.DownloadableFiles.FileStatus.NoConnection, Networking.connectionStatus);
                        // Here the transaction's own exception is passed to Finish, while the A/B
                        // testing stage wraps its failures in a generic message.
                        Finish(null, null, _transaction.exception);
                        yield break;
                    }
                    configEvent.Success(url, ConfigSource.Online, Zenmetor.DownloadableFiles.FileStatus.Available, Networking.connectionStatus);
                }
                else
                {
                    // Offline mode keeps the local copy if it is current, or if a copy is cached
                    // and the remote status is not Available. A cached, stale copy with the remote
                    // Available is downloaded; the same copy with any other remote status is kept
                    // as Cached. With neither a current nor a cached copy, the file is downloaded
                    // whatever the remote status.
                    if (filecheck.result.isUpToDateLocally || (filecheck.result.isCachedLocally && filecheck.result.remoteStatus != Zenmetor.DownloadableFiles.FileStatus.Available))
                    {
                        configEvent.Success(url, ConfigSource.Cached, filecheck.result.remoteStatus, Networking.connectionStatus);
                        continue;
                    }
                    hasDownloadBeenStarted = true;
                    var operation = _transaction.AddFileToTransaction(url, localPath, tagPath);
                    while (operation.MoveNext())
                        yield return operation.Current;
                    if (_transaction.exception != null)
                    {
                        configEvent.Fail(url, _transaction.exception, Zenmetor.DownloadableFiles.FileStatus.NoConnection, Networking.connectionStatus);
                        Finish(null, null, _transaction.exception);
                        yield break;
                    }
                    configEvent.Success(url, ConfigSource.Online, Zenmetor.DownloadableFiles.FileStatus.Available, Networking.connectionStatus);
                }
            }
            TransactionalUpdateProfileTime4 = Environment.TickCount / 1000f - TransactionalUpdateProfileTime4;

            TransactionalUpdateProfileTime5 = Environment.TickCount / 1000f;
            IIndexPackEvent indexPackEvent = _eventListener.IndexPackEvent();
            string packUrl = null;
            if (newABTesting.ContainsKey("AssetBundlesUrls"))
            {
                packUrl = AssetBundlePacksProvider.PrependRootToPackPath(newABTesting, newABTesting["AssetBundlesUrls"]);
            }
            else
            {
                Exception exception = new Exception("Failed to resolve pack url in ABTesting");
                // With no pack URL, the failure event receives an empty URL.
                indexPackEvent.Fail(string.Empty, exception, Zenmetor.DownloadableFiles.FileStatus.NoConnection, Networking.connectionStatus);
                Finish(null, null, exception);
                yield break;
            }

            // The handler takes a list, so the single URL is wrapped in a one-element array, and
            // result[0] below is taken as its pack.
            var packUrlList = new string[] { packUrl } as IList<string>;
            var indexPackListHandler = _packListHandlerFactory(packUrlList);
            var loadFromCacheOrDownload = indexPackListHandler.LoadFromCacheOrDownload();
            while (!loadFromCacheOrDownload.isFinished)
                yield return null;
            if (loadFromCacheOrDownload.exception != null)
            {
                indexPackEvent.Fail(packUrl, loadFromCacheOrDownload.exception, Zenmetor.DownloadableFiles.FileStatus.NoConnection, Networking.connectionStatus);
                Finish(null, null, new Exception("Failed to download and load index pack"));
                yield break;
            }
            indexPackEvent.Success(packUrl);

            // Success: the resolved settings and that pack become the operation's result.
            Finish(newABTesting, loadFromCacheOrDownload.result[0], null);
            TransactionalUpdateProfileTime5 = Environment.TickCount / 1000f - TransactionalUpdateProfileTime5;
            yield break;
        }

        /// <summary>
        /// Sets result on success or exception on failure, marks the operation finished, then calls
        /// and clears the callback so a later call does not invoke it again. Each failure path in
        /// the routine calls Finish and then stops.
        /// </summary>
        public void Finish(IDictionary<string, string> abTesting, IPack pack, Exception exception)
        {
            if (exception == null)
            {
                result = new UpdateOperationResult(pack, abTesting);
            }
            else
            {
                this.exception = exception;
            }

            isFinished = true;
            if (_onFinish != null)
            {
                _onFinish(this);
                _onFinish = null;
            }
        }
        #region IUpdateOperation implementation
        public IUpdateOperationResult result { get; private set; }
        #endregion
        #region IAsyncOperation implementation
        public bool isFinished { get; private set; }
        public void Cancel() { }
        /// <summary>
        /// Lets a coroutine yield this object to wait, one frame per step, until Finish has run.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            while (!isFinished) yield return null;
        }
        #endregion
        #region IAsyncFunc implementation
        public Exception exception { get; private set; }
        #endregion
    }
}
