/*
 * Repeats a background check until stopped. Each pass runs a forced-update check, then checks the
 * remote A/B testing file and, if it is newer and available, downloads it and resolves it into
 * settings. Next it checks each A/B tested config named in those settings, and finally checks the
 * index pack. Findings collect in a fresh CheckResult, which is published through lastCheckResult
 * after the forced-update step and again after the pack check. Any failing step abandons the pass,
 * waits the interval in real time and starts over; while paused, the loop only waits.
 */
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles;
using System.IO;
using System;
using System.Collections;
using Zenmetor.AssetBundles;
using System.Collections.Generic;

namespace DynamicContent
{
    public class RegularCheck : IRegularCheck
    {
        /// <summary>
        /// Read only at the top of each loop pass, so Stop takes effect when the current pass
        /// reaches its next iteration.
        /// </summary>
        bool _isStopped = false;
        /// <summary>
        /// First set right after the forced-update step, so a reader may see a result whose A/B
        /// testing, config and pack fields are not yet filled.
        /// </summary>
        public ICheckResult lastCheckResult { get; private set; }

        private Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> etaggedDownloadFactory;
        private Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> etaggedCheckFactory;
        /// <summary>
        /// Only starts the routine; every input is handed to it as an argument.
        /// </summary>
        public RegularCheck(string abTestingUrl,
            string abTestingLocalPath,
            string forcedUpdateUrl,
            string buildTag,
            float interval,
            IList<string> abTestedConfigs,
            IDictionary<string, string> currentABTesting,
            Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> etaggedDownloadFactory,
            Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> etaggedCheckFactory,
            Func<string, ISharedPackHandler> sharedPackHandlerFactory,
            ICoroutineStarter coroutineStarter)
        {
            (coroutineStarter as ICoroutineStarter).StartCoroutine(CheckRoutine(abTestingUrl,
                abTestingLocalPath,
                forcedUpdateUrl,
                buildTag,
                interval,
                abTestedConfigs,
                currentABTesting,
                etaggedDownloadFactory,
                etaggedCheckFactory,
                sharedPackHandlerFactory,
                coroutineStarter as ICoroutineStarter
            ));
        }

        private IEnumerator CheckRoutine(string abTestingUrl,
                    string abTestingLocalPath,
                    string forcedUpdateUrl,
                    string buildTag,
                    float interval,
                    IList<string> abTestedConfigs,
                    IDictionary<string, string> currentABTesting,
                    Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> etaggedDownloadFactory,
                    Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> etaggedCheckFactory,
                    Func<string, ISharedPackHandler> sharedPackHandlerFactory,
                    ICoroutineStarter coroutineStarter)
        {
            while (!_isStopped)
            {
                if (paused)
                {
                    yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                    continue;
                }
                // Downloaded A/B testing data goes into a CheckCache folder under the temporary
                // cache path; CreateDirectory does nothing if the folder already exists.
                string tempLocalPath = Path.Combine(StorageManager.TemporaryCachePath, "CheckCache");

                Directory.CreateDirectory(tempLocalPath);

                CheckResult result = new CheckResult();

                //ForcedUpdate
                IForcedUpdate forcedUpdate = new OldForcedUpdate(forcedUpdateUrl, buildTag, DependencyRegistration.downloadFactory, null);
                // Stepping the operation's enumerator inside this coroutine runs it to completion
                // before the pass continues.
                foreach (var step in forcedUpdate)
                    yield return step;
                if (forcedUpdate.exception != null)
                {
                    yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                    continue;
                }
                result.forcedUpdateResult = forcedUpdate.result;
                lastCheckResult = result;


                //details on abtesting
                IETaggedFileCheck abTestingFileCheck = etaggedCheckFactory(abTestingUrl, abTestingLocalPath, abTestingLocalPath + ".tag", null);
                // Stepping the check's enumerator here waits until the check has finished.
                foreach (var step in abTestingFileCheck)
                    yield return step;
                if (abTestingFileCheck.exception != null)
                {
                    yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                    continue;
                }
                // Start from the settings currently in use; they are replaced only if a newer
                // remote file is downloaded and parsed.
                IDictionary<string, string> checkABTesting = currentABTesting;
                // Download only when the local copy is stale and the remote file is Available; a
                // stale copy with any other remote status keeps the current settings for this
                // pass.
                if (!abTestingFileCheck.result.isUpToDateLocally && abTestingFileCheck.result.remoteStatus == FileStatus.Available)
                {
                    string tempABPath = Path.Combine(tempLocalPath, "ABTesting.xml");

                    // The download is given the temporary path as its local path, not
                    // abTestingLocalPath.
                    IETaggedFileDownload abTestingFileDownload = etaggedDownloadFactory(abTestingUrl, tempABPath, tempABPath + ".tag", null);
                    while (!abTestingFileDownload.isFinished)
                        yield return null;
                    if (abTestingFileDownload.exception != null)
                    {
                        yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                        continue;
                    }
                    // C# does not allow yield inside a try block that has a catch, so the failure
                    // is kept in a flag and the wait follows the try.
                    bool readFailed = false;
                    try
                    {
                        checkABTesting = GetABTestingFromFile(tempABPath);
                        result.newABTesting = checkABTesting;
                    }
                    catch
                    {
                        readFailed = true;
                    }
                    if (readFailed)
                    {
                        yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                        continue;
                    }
                }



                //details on the custom configs


                foreach (string fileName in abTestedConfigs)
                {
                    // A config with no UrlTo_ key in the settings throws on lookup and is skipped.
                    // The local path is the build tag, an underscore and the file name under the
                    // temporary cache; tag "b12" and "Cfg.xml" give "b12_Cfg.xml".
                    string url;
                    string localPath;
                    try
                    {
                        url = checkABTesting["UrlTo_" + fileName];
                        localPath = Path.Combine(StorageManager.TemporaryCachePath, buildTag + "_" + fileName);
                    }
                    catch
                    {
                        continue;
                    }


                    string tagPath = localPath + ".tag";
                    var filecheck = etaggedCheckFactory(url, localPath, tagPath, null);
                    while (!filecheck.isFinished)
                        yield return null;
                    // A failed config check does not end the pass; its exception is kept in the
                    // entry together with whatever result the check produced.
                    result.customConfigInfo.Add(new CustomConfigInfo(fileName, filecheck.result, filecheck.exception));
                }

                //indexPack check
                string packUrl = null;
                // Without the AssetBundlesUrls entry the pass is abandoned, even though the
                // configs have already been checked.
                if (checkABTesting.ContainsKey("AssetBundlesUrls"))
                {
                    packUrl = AssetBundlePacksProvider.PrependRootToPackPath(checkABTesting, checkABTesting["AssetBundlesUrls"]);
                }
                else
                {
                    yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                    continue;
                }
                var packHandler = sharedPackHandlerFactory(packUrl);
                ISharedPackCheck check = packHandler.Check();
                while (!check.isFinished)
                    yield return null;
                // Only an exception abandons the pass here; the pack state is stored as reported.
                if (check.exception != null)
                {
                    yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
                    continue;
                }
                // Publishing again marks the pass complete; this is the same object published
                // after the forced-update step.
                result.indexPackCheckResult = check.result;
                lastCheckResult = result;

                yield return coroutineStarter.StartCoroutine(WaitRealTimeSeconds(interval));
            }
        }

        /// <summary>
        /// Waits interval seconds of real time as measured by TimeManager.Realtime, checking once
        /// per frame. Because delta is measured before each yield, one more frame passes after the
        /// interval is reached; an interval of 2 ends on the first frame after at least 2 seconds
        /// have gone by.
        /// </summary>
        public static System.Collections.IEnumerator WaitRealTimeSeconds(float interval)
        {
            //skip a frame in case we are to check right away (goes down to zero).
            yield return null;

            float startTime = TimeManager.Realtime;
            float delta = 0;

            while (delta < interval)
            {
                delta = TimeManager.Realtime - startTime;
                yield return null;
            }
        }

        /// <summary>
        /// Resolves the decision table as FallBackUpdate's stream-based resolver does, but reads
        /// the XML bytes from a file through StorageManager. Exceptions reach the caller, which
        /// then abandons the pass.
        /// </summary>
        private IDictionary<string, string> GetABTestingFromFile(string filename)
        {
            IDictionary<string, string> resolved;
            string pathToCache = Path.Combine(StorageManager.PersistentDataPath, "PersistantParametersCache.dat");
            Zenmetor.DecisionTable.IParametersFactory parametersFactory = new Zenmetor.DecisionTable.PresetParametersFactory(
                new Zenmetor.DecisionTable.PersistentPresetParametersFactory(new Zenmetor.DecisionTable.ManagedParametersStorage(pathToCache)),
                new Zenmetor.DecisionTable.RuntimePresetParametersFactory()
                );

            Zenmetor.DecisionTable.IDecisionTableSerializer serializer = new Zenmetor.DecisionTable.DecisionTableXmlSerializer();
            Zenmetor.DecisionTable.ISolver solver = new Zenmetor.DecisionTable.Solver();
            using (var stream = new MemoryStream(StorageManager.ReadFromLocation(filename)))
            {
                Zenmetor.DecisionTable.DecisionTable table = serializer.Deserialize(stream);
                resolved = solver.Solve(table, parametersFactory.Create(table.options));
            }

            return resolved;
        }

        #region IRegularCheck implementation
        /// <summary>
        /// Only sets the flag; the loop notices it at the start of its next pass.
        /// </summary>
        public void Stop()
        {
            _isStopped = true;
        }
        #endregion

        #region IRegularCheck implementation
        /// <summary>
        /// While true, each loop pass just waits the interval and checks nothing.
        /// </summary>
        public bool paused { get; set; }
        #endregion
    }
}
