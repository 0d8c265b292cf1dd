/*
 * Builds an update result from content bundled with the app. It loads an A/B testing decision
 * table from Unity resources, resolves it into key-value settings, builds the index pack URL from
 * the "AssetBundlesUrls" entry, then checks and loads that pack. The constructor starts the
 * routine, and each exit from it goes through Finish, which stores either the result or the
 * exception, sets isFinished and calls the callback.
 */
using Zenmetor.AsyncOperations.Coroutines;
using System;
using System.Collections;
using System.IO;
using Zenmetor.AssetBundles;
using System.Collections.Generic;
using UnityEngine;

namespace DynamicContent
{
    public class FallBackUpdate : IUpdateOperation
    {
        private Action<IUpdateOperation> _onFinish;
        private string _abTestingResourcePath;
        Func<string, ISharedPackHandler> _sharedPackHandlerFactory;
        /// <summary>
        /// The callback may be null; Finish checks before calling it.
        /// </summary>
        public FallBackUpdate(string abTestingResourcePath, Func<string, ISharedPackHandler> sharedPackHandlerFactory, Action<IUpdateOperation> callback, ICoroutineStarter coroutineStarter)
        {
            _abTestingResourcePath = abTestingResourcePath;
            _onFinish = callback;
            _sharedPackHandlerFactory = sharedPackHandlerFactory;

            (coroutineStarter as ICoroutineStarter).StartCoroutine(FallBackUpdateRoutine());
        }

        /// <summary>
        /// Resolves an XML decision table into a flat string dictionary: the parameters factory
        /// combines values kept in a cache file under persistent data with runtime presets, and the
        /// solver evaluates the table's options against them. Any failure reaches the caller.
        /// </summary>
        private IDictionary<string, string> GetABTestingFromStream(Stream stream)
        {
            try
            {
                string pathToCache = Path.Combine(StorageManager.PersistentDataPath, "PersistantParametersCache.dat");
                Zenmetor.DecisionTable.IParametersFactory parametersFactory = new Zenmetor.DecisionTable.PresetParametersFactory(
                    new Zenmetor.DecisionTable.PersistentPresetParametersFactory(new Zenmetor.DecisionTable.ManagedParametersStorage(pathToCache)),
                    new Zenmetor.DecisionTable.RuntimePresetParametersFactory()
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

        private IEnumerator FallBackUpdateRoutine()
        {
            // A null result means the TextAsset is missing at that resource path, which fails the
            // operation.
            var includedABTesting = Resources.Load<TextAsset>(_abTestingResourcePath);
            if (includedABTesting != null)
            {
                string packUrl = null;
                IDictionary<string, string> abTesting;
                try
                {
                    // The memory stream is disposed when parsing ends, whether or not it threw.
                    using (var ms = new MemoryStream(includedABTesting.bytes))
                    {
                        abTesting = GetABTestingFromStream(ms);
                    }
                }
                catch (Exception e)
                {
                    Finish(null, null, e);
                    yield break;
                }

                // Without the AssetBundlesUrls key no pack URL can be built.
                if (abTesting.ContainsKey("AssetBundlesUrls"))
                {
                    // The whole settings dictionary is passed along with the entry to build the
                    // full pack URL.
                    packUrl = AssetBundlePacksProvider.PrependRootToPackPath(abTesting, abTesting["AssetBundlesUrls"]);
                }
                else
                {
                    Finish(null, null, new Exception("Failed to resolve pack url in ABTesting"));
                    yield break;
                }

                var packHandler = _sharedPackHandlerFactory(packUrl);
                ISharedPackCheck check = packHandler.Check();
                IPack pack = null;

                // Poll once per frame until the check completes.
                while (!check.isFinished)
                    yield return null;
                // Loading goes ahead only if the check raised no exception, returned a result, and
                // reports the pack as Ready, Loaded or LoadInProgress.
                if (check.exception != null || check.result == null || (check.result.state != SharedPackState.Ready && check.result.state != SharedPackState.Loaded && check.result.state != SharedPackState.LoadInProgress))
                {
                    Finish(null, null, new Exception("Failed To Load IndexBundle from StreamingAssets"));
                    yield break;
                }


                ISharedPackLoad load = packHandler.Load();
                while (!load.isFinished)
                    yield return null;
                if (load.exception == null)
                    pack = load.result;
                else
                {
                    Finish(null, null, new Exception("Failed To Load IndexBundle from StreamingAssets"));
                    yield break;
                }

                // Success: the result holds both the resolved settings and the loaded pack.
                Finish(abTesting, pack, null);
            }
            else
            {
                Finish(null, null, new Exception("Failed to load ABTesting from resources"));
                yield break;
            }
        }

        /// <summary>
        /// Sets result on success or exception on failure, never both, then marks the operation
        /// finished. Clearing _onFinish after calling it means a later Finish call does not invoke
        /// the callback again.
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
