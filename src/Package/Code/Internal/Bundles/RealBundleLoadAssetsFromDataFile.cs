/*
 * Loads one asset of type T asynchronously from an already loaded AssetBundle and exposes it as an
 * IAsyncFunc with progress. The constructor validates its arguments, normalizes the asset name,
 * starts AssetBundle.LoadAsync, and then starts a coroutine that polls the request each frame.
 * When the request is done or the operation is cancelled, the coroutine calls
 * OnAssetBundleRequestFinished, which stores the asset or an exception. FinalizeOperation then
 * marks completion, releases references and notifies onFinished once. Waiting on the enumerator
 * waits on that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class RealBundleLoadAsset<T> : IAsyncOperation, IAsyncFunc<IProgress, T>
        where T : Object
    {
        private string _assetName;
        private AssetBundle _assetBundle;
        private ICoroutineStarter _coroutineStarter;

        private AssetBundleRequest _assetBundleRequest;
        private Action<IAsyncFunc<IProgress, T>> _onFinished;
        /// <summary>
        /// Coroutine handle returned by the starter; GetEnumerator yields it.
        /// </summary>
        private object _coroutine;
        private IProgress _frozenProgress;
        private bool _isCancelled;
        private bool _isFinished;
        private T _asset;
        private Exception _exception;

        /// <summary>
        /// name, assetBundle and coroutineStarter are required. The null check on the bundle uses
        /// UnityEngine.Object equality, so a destroyed bundle is rejected too.
        /// </summary>
        public RealBundleLoadAsset(string name, AssetBundle assetBundle,
                                           ICoroutineStarter coroutineStarter,
                                           Action<IAsyncFunc<IProgress, T>> onFinished)
        {
            if (name == null)
            {
                throw new ArgumentNullException("Asset name is null");
            }

            if (assetBundle == null)
            {
                throw new ArgumentNullException("Asset bundle is null");
            }

            if (coroutineStarter == null)
            {
                throw new ArgumentNullException("ICoroutineStarter is null");
            }

            _assetName = name;
            _assetBundle = assetBundle;
            _coroutineStarter = coroutineStarter;
            _onFinished = onFinished;

            OnConstructorFinished();
        }

        /// <summary>
        /// Only sets the flag; the LoadAsync request is not stopped. The coroutine notices the flag
        /// on its next poll and ends early.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (!_isFinished && !_isCancelled)
            {
                _isCancelled = true;
            }
        }

        /// <summary>
        /// Yields the coroutine handle once, so a caller waiting on this enumerator resumes when
        /// that coroutine ends; a finished operation yields nothing.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            if (!_isFinished)
            {
                yield return _coroutine;
            }
        }

        bool IAsyncOperation.isFinished
        {
            get { return _isFinished; }
        }

        Exception IAsyncOperation.exception
        {
            get { return _exception; }
        }

        IProgress IAsyncFunc<IProgress, T>.progress
        {
            get { return _frozenProgress = GetProgress(); }
        }

        T IAsyncFunc<IProgress, T>.result
        {
            get { return _asset; }
        }

        public override string ToString()
        {
            return this.DumpToString(new Dictionary<string, object>()
                                         {
                                                 { "assetName", _assetName },
                                       }
                                    );
        }

        /// <summary>
        /// Returns live request progress while the request exists, otherwise the last snapshot,
        /// otherwise 0.
        /// </summary>
        private IProgress GetProgress()
        {
            if (_assetBundleRequest != null)
            {
                return new PresetProgress(_assetBundleRequest.progress);
            }

            if (_frozenProgress != null)
            {
                return _frozenProgress;
            }

            return new PresetProgress(0f);
        }

        private void OnConstructorFinished()
        {
            var wasExceptionInTryBlock = true;

            try
            {
                _frozenProgress = GetProgress();

                // The asset name is lowercased and its backslashes turned into slashes, e.g.
                // Prefabs\Hero becomes prefabs/hero.
                _assetBundleRequest = _assetBundle.LoadAsync(_assetName.Replace('\\', '/').ToLower(), typeof(T));

                if (_assetBundleRequest == null)
                {
                    throw new NullReferenceException("UnityEngine.AssetBundle.LoadAsync is null");
                }

                // The coroutine starts only after the request exists, because it reads
                // _assetBundleRequest.isDone from its first step.
                _coroutine = _coroutineStarter.StartCoroutine(HandleOperationRoutine());

                if (_coroutine == null)
                {
                    throw new NullReferenceException("ICoroutineStarter.StartCoroutine is null");
                }

                wasExceptionInTryBlock = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                if (wasExceptionInTryBlock)
                {
                    FinalizeOperation();
                }
            }
        }

        /// <summary>
        /// Polls once per frame. Cancellation breaks out before isDone is reached, and the
        /// completion handling runs either way.
        /// </summary>
        private IEnumerator HandleOperationRoutine()
        {
            while (!_assetBundleRequest.isDone)
            {
                if (_isCancelled)
                {
                    break;
                }

                yield return null;
            }

            OnAssetBundleRequestFinished();
        }

        private void OnAssetBundleRequestFinished()
        {
            try
            {
                // The snapshot is taken before FinalizeOperation clears the request, keeping the
                // last progress value readable.
                _frozenProgress = GetProgress();

                if (_isCancelled)
                {
                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                }
                else if (_exception == null)
                {

                    // The cast throws InvalidCastException if the loaded asset is not a T, and the
                    // catch records it.
                    _asset = (T)_assetBundleRequest.asset;

                    // A null asset is reported as not found, with the caller's original,
                    // unnormalized name in the message.
                    if (_asset == null)
                    {
                        Helper.RaiseException(ref _exception, new Exception("Not found asset " + _assetName));
                    }
                }
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                FinalizeOperation();
            }
        }

        /// <summary>
        /// Only the first call acts. Fields, including the bundle reference, are cleared before
        /// listeners run; listener exceptions are swallowed, and _onFinished is dropped after use.
        /// The bundle itself is not unloaded here.
        /// </summary>
        private void FinalizeOperation()
        {
            if (!_isFinished)
            {
                try
                {
                    _isFinished = true;
                    _assetName = null;
                    _assetBundle = null;
                    _coroutineStarter = null;

                    _assetBundleRequest = null;
                    _coroutine = null;
                }
                catch (Exception e)
                {
                    Helper.RaiseException(ref _exception, e);
                }

                try
                {
                    if (_onFinished != null)
                    {
                        _onFinished.IterateOverInvocationList(this);
                        _onFinished = null;
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(@"Package.AssetBundles.Bundles.RealBundle.Load");
            }
        }
    }
}
