/*
 * Makes a named asset bundle usable locally by choosing one path. If the local repository, the
 * streaming assets CheckReady or the cache already reports the bundle ready, nothing further is
 * done. Otherwise the local repository caches or decompresses it; if it is absent there, an
 * asynchronous streaming assets check decides whether that repository caches it or decompresses it
 * into the local repository path. The constructor starts the work, and each later step runs from
 * the previous child operation's completion callback. Cancel, the enumerator and progress all read
 * the child operation fields, and FinalizeOperation clears them, marks the handler finished and
 * notifies _onFinished. After argument validation, errors are recorded in _exception rather than
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
public sealed class BundleHandlerDecompressBundle : IAsyncAction<IProgress>
{
	private sealed class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName("Package.AssetBundles.Handlers.BundleHandler.Decompress");
		}
	}

	private string _bundleName;
	private ILocalRepository _localRepository;
	private IStreamingAssetsRepository _streamingAssetsRepository;
	private IUnityCache _unityCache;
	private Action<IAsyncAction<IProgress>> _onFinished;
	/// <summary>
	/// Each child field is set when its step starts and cleared by its own callback or by
	/// FinalizeOperation; Cancel, GetEnumerator and GetProgress read them to find the running step.
	/// </summary>
	private IAsyncAction<IProgress> _localRepositoryDecompressOperation;
	private IAsyncAction<IProgress> _localRepositoryCacheOperation;
	private IAsyncFunc<ILocalCheckResult> _streamingAssetsRepositoryCheckOperation;
	private IAsyncAction<IProgress> _streamingAssetsRepositoryDecompressOperation;
	private IAsyncAction<IProgress> _streamingAssetsRepositoryCacheOperation;
	/// <summary>
	/// Last progress snapshot. It still holds a value after FinalizeOperation nulls the child
	/// operations, for example the 1.0 preset set on the early ready paths.
	/// </summary>
	private IProgress _frozenProgress;
	private bool _isCancelled;
	private bool _isFinished;
	/// <summary>
	/// Written only through Helper.RaiseException, from the constructor's work, the callbacks and
	/// FinalizeOperation.
	/// </summary>
	private Exception _exception;
	
	public BundleHandlerDecompressBundle(
		string bundleName,
		ILocalRepository localRepository,
		IStreamingAssetsRepository streamingAssetsRepository,
		IUnityCache unityCache,
		Action<IAsyncAction<IProgress>> onFinished
		)
	{
		// These null checks throw from the constructor before any state is set. A null onFinished
		// is accepted, because FinalizeOperation checks it before invoking.
		if (bundleName == null)
		{
			throw new ArgumentNullException("Asset bundle name is null");
		}
		if (localRepository == null)
		{
			throw new ArgumentNullException("ILocalRepository is null");
		}
		if (streamingAssetsRepository == null)
		{
			throw new ArgumentNullException("IStreamingAssetsRepository is null");
		}
		if (unityCache == null)
		{
			throw new ArgumentNullException("IUnityCache is null");
		}
		_bundleName = bundleName;
		_localRepository = localRepository;
		_streamingAssetsRepository = streamingAssetsRepository;
		_unityCache = unityCache;
		_onFinished = onFinished;
		// All work starts here. Construction can therefore already finish the operation and run
		// onFinished before the constructor returns, for example when the bundle is already Ready.
		OnConstructorFinished();
	}

	/// <summary>
	/// Only flags cancellation and forwards Cancel to whichever child operations exist; it does not
	/// finalize. The run ends when the active child's callback sees _isCancelled and records
	/// AsyncOperationCancelledException. A call after finishing, or a repeated call, does nothing.
	/// </summary>
	void IAsyncOperation.Cancel()
	{
		if (_isFinished || _isCancelled)
		{
			return;
		}
		_isCancelled = true;
		if (_localRepositoryDecompressOperation != null)
		{
			_localRepositoryDecompressOperation.Cancel();
		}
		if (_localRepositoryCacheOperation != null)
		{
			_localRepositoryCacheOperation.Cancel();
		}
		if (_streamingAssetsRepositoryCheckOperation != null)
		{
			_streamingAssetsRepositoryCheckOperation.Cancel();
		}
		if (_streamingAssetsRepositoryDecompressOperation != null)
		{
			_streamingAssetsRepositoryDecompressOperation.Cancel();
		}
		if (_streamingAssetsRepositoryCacheOperation != null)
		{
			_streamingAssetsRepositoryCacheOperation.Cancel();
		}
	}

	/// <summary>
	/// Runs until _isFinished. Each pass drains every child operation's steps in the order the
	/// steps can start; fields not in use stay null and go through Helper.GetTestableEnumerable
	/// too. Fields are re-read on each pass, so a child started by a callback during iteration is
	/// picked up on the next pass.
	/// </summary>
	IEnumerator IAsyncOperation.GetEnumerator()
	{
		while (!_isFinished)
		{
			var wasYield = false;
			foreach (object step in Helper.GetTestableEnumerable(_localRepositoryDecompressOperation))
			{
				yield return step;
				wasYield = true;
			}
			foreach (object step in Helper.GetTestableEnumerable(_localRepositoryCacheOperation))
			{
				yield return step;
				wasYield = true;
			}
			foreach (object step in Helper.GetTestableEnumerable(_streamingAssetsRepositoryCheckOperation))
			{
				yield return step;
				wasYield = true;
			}
			foreach (object step in Helper.GetTestableEnumerable(_streamingAssetsRepositoryDecompressOperation))
			{
				yield return step;
				wasYield = true;
			}
			foreach (object step in Helper.GetTestableEnumerable(_streamingAssetsRepositoryCacheOperation))
			{
				yield return step;
				wasYield = true;
			}
			// When no child produced a step this pass, yield null once so the caller still gets a
			// step and the loop never cycles without yielding.
			if (!wasYield)
			{
				yield return null;
			}
		}
		yield break;
	}

	bool IAsyncOperation.isFinished
	{
		get { return _isFinished; }
	}

	Exception IAsyncOperation.exception
	{
		get { return _exception; }
	}

	IProgress IAsyncAction<IProgress>.progress
	{
		// Reading progress also stores the value into _frozenProgress, so the last value read
		// stays available once the child operations are cleared.
		get { return _frozenProgress = GetProgress(); }
	}

	public override string ToString()
	{
		return this.DumpToString(new Dictionary<string,object>
		{
			{"bundleName", _bundleName}
		});
	}
	
	/// <summary>
	/// Returns the progress of the first non-null child in this priority order, then the frozen
	/// snapshot, then a new 0.0 preset. The streaming assets check operation is not consulted, so
	/// while that check runs the frozen value is reported.
	/// </summary>
	private IProgress GetProgress()
	{
		if (_localRepositoryDecompressOperation != null)
		{
			return _localRepositoryDecompressOperation.progress;
		}
		if (_localRepositoryCacheOperation != null)
		{
			return _localRepositoryCacheOperation.progress;
		}
		if (_streamingAssetsRepositoryDecompressOperation != null)
		{
			return _streamingAssetsRepositoryDecompressOperation.progress;
		}
		if (_streamingAssetsRepositoryCacheOperation != null)
		{
			return _streamingAssetsRepositoryCacheOperation.progress;
		}
		if (_frozenProgress != null)
		{
			return _frozenProgress;
		}
		return new PresetProgress(0.0f);
	}
	
	private void OnConstructorFinished()
	{
		// dontFinalize stays true on every path that ends the work here (early ready, exception,
		// unexpected state), so finally calls FinalizeOperation. It turns false only after a child
		// operation has started, whose callback will then finalize. If a child start returns null,
		// the throw comes before the flag changes, so the run still finalizes.
		var dontFinalize = true;		
		try
		{
			// Seeds _frozenProgress with the 0.0 fallback, since no child exists yet.
			_frozenProgress = GetProgress();
			var localCheckResult = _localRepository.Check(_bundleName);
			if (localCheckResult == null)
			{
				throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
			}
			// The ready checks run in this order: local repository, streaming assets CheckReady,
			// then the cache. The first that reports ready sets progress to 1.0 and returns, and
			// finally then finalizes with no exception.
			if (localCheckResult.localBundleState == LocalBundleState.Ready)
			{
				_frozenProgress = new PresetProgress(1.0f);
				return;
			}
			var streamingAssetsLocalCheckResult = _streamingAssetsRepository.CheckReady(_bundleName);
			if (streamingAssetsLocalCheckResult == null)
			{
				throw new NotSupportedException("IStreamingAssetsRepository.CheckReady both result and exception is null");
			}
			if (streamingAssetsLocalCheckResult.localBundleState == LocalBundleState.Ready)
			{
				_frozenProgress = new PresetProgress(1.0f);
				return;
			}
			var unityCacheCheckResult = _unityCache.Check(_bundleName);
			if (unityCacheCheckResult)
			{
				_frozenProgress = new PresetProgress(1.0f);
				return;
			}
			// Only the local check result picks the next step. The streaming assets and cache
			// results serve solely for the ready shortcuts above.
			switch (localCheckResult.localBundleState)
			{
			// Reached only if localBundleState reads Ready here after reading some other value at
			// the first check.
			case LocalBundleState.Ready:
				throw new NotSupportedException("ILocalRepository.Check.result.localBundleState is not LocalBundleState.Ready and then it is later");
			case LocalBundleState.RequiresCaching:
				_frozenProgress = new PresetProgress(0.0f);
				_localRepositoryCacheOperation = _localRepository.Cache(_bundleName, OnLocalRepositoryCacheFinished);
				if (_localRepositoryCacheOperation == null)
				{
					throw new NullReferenceException("ILocalRepository.Cache is null");
				}
				dontFinalize = false;
				break;
			case LocalBundleState.Compressed:
				_frozenProgress = new PresetProgress(0.0f);
				_localRepositoryDecompressOperation = _localRepository.Decompress(_bundleName, OnLocalRepositoryDecompressFinished);
				if (_localRepositoryDecompressOperation == null)
				{
					throw new NullReferenceException("ILocalRepository.Decompress is null");
				}
				dontFinalize = false;
				break;
			case LocalBundleState.Absent:
				// Absent locally: no preset is set, so progress keeps the 0.0 seed until a later
				// step replaces it.
				_streamingAssetsRepositoryCheckOperation = _streamingAssetsRepository.CheckCompressed(_bundleName, OnStreamingAssetsRepositoryCheckCompressedFinished);
				if (_streamingAssetsRepositoryCheckOperation == null)
				{
					throw new NullReferenceException("IStreamingAssetsRepository.CheckCompressed is null");
				}
				dontFinalize = false;
				break;
			default:
				throw new NotSupportedException("ILocalRepository.Check.result.localBundleState=" + localCheckResult.localBundleState);
			}
		}
		catch (Exception e)
		{
			Helper.RaiseException(ref _exception, e);
		}
		finally
		{
			if (dontFinalize)
			{
				FinalizeOperation();
			}
		}
	}

	/// <summary>
	/// Completion callback of the streaming assets CheckCompressed operation. On success it
	/// finishes (Ready), chains to Cache, chains to Decompress into the local repository path, or
	/// records an error (Absent or an unknown state). Cancellation, a null argument and an error
	/// from the check all lead to finalization.
	/// </summary>
	private void OnStreamingAssetsRepositoryCheckCompressedFinished(IAsyncFunc<ILocalCheckResult> streamingAssetsRepositoryCheckOperation)
	{
		var dontFinalize = true;		
		try
		{
			if (streamingAssetsRepositoryCheckOperation == null)
			{
				throw new NullReferenceException("IStreamingAssetsRepository.CheckCompressed passed to callback handler is null");
			}
			// After cancellation the check result is ignored. The return still runs finally, which
			// finalizes because dontFinalize is still true.
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			if (streamingAssetsRepositoryCheckOperation.exception == null)
			{
				if (streamingAssetsRepositoryCheckOperation.result != null)
				{
					// Reset to 0.0 before a chained step starts; the Ready case then overwrites it
					// with 1.0 and finalizes.
					_frozenProgress = new PresetProgress(0.0f);
					switch (streamingAssetsRepositoryCheckOperation.result.localBundleState)
					{
					case LocalBundleState.Ready:
						_frozenProgress = new PresetProgress(1.0f);
						break;
					case LocalBundleState.RequiresCaching:
						_streamingAssetsRepositoryCacheOperation = _streamingAssetsRepository.Cache(_bundleName, OnStreamingAssetsRepositoryCacheFinished);
						if (_streamingAssetsRepositoryCacheOperation == null)
						{
							throw new NullReferenceException("IStreamingAssetsRepository.Cache is null");
						}
						dontFinalize = false;
						break;
					case LocalBundleState.Compressed:
						// Decompresses into the local repository's path, not into the streaming
						// assets location.
						_streamingAssetsRepositoryDecompressOperation = _streamingAssetsRepository.Decompress(_bundleName, _localRepository.path, OnStreamingAssetsRepositoryDecompressFinished);
						if (_streamingAssetsRepositoryDecompressOperation == null)
						{
							throw new NullReferenceException("IStreamingAssetRepository.Decompress is null");
						}
						dontFinalize = false;
						break;
					case LocalBundleState.Absent:
						Helper.RaiseException(ref _exception, new Exception("Not found asset bundle " + _bundleName));
						break;
					default:
						Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.Check.result=" + streamingAssetsRepositoryCheckOperation.result));
						break;
					}
				}
				else
				{
					Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.Check both result and exception is null"));
				}
			}
			// Reached on every path that is not cancelled, success included; the check operation's
			// own exception is handed to Helper.RaiseException here.
			Helper.RaiseException(ref _exception, streamingAssetsRepositoryCheckOperation.exception);
			// Only this field is cleared, so a cache or decompress child that was just started
			// stays visible to Cancel, the enumerator and progress.
			_streamingAssetsRepositoryCheckOperation = null;
		}
		catch (Exception e)
		{
			Helper.RaiseException(ref _exception, e);
		}
		finally
		{
			if (dontFinalize)
			{
				FinalizeOperation();
			}
		}
	}

	/// <summary>
	/// The remaining callbacks share one shape: snapshot the child's final progress, record
	/// cancellation or the child's exception, clear the field and always finalize, since no step
	/// follows a cache or decompress.
	/// </summary>
	private void OnStreamingAssetsRepositoryDecompressFinished(IAsyncAction<IProgress> streamingAssetsRepositoryDecompressOperation)
	{
		try
		{
			if (streamingAssetsRepositoryDecompressOperation == null)
			{
				throw new NullReferenceException("IStreamingAssetRepository.Decompress passed to callback handler is null");
			}
			// The snapshot is taken before the cancel check, so even a cancelled run keeps the
			// child's last progress after the fields are cleared.
			_frozenProgress = streamingAssetsRepositoryDecompressOperation.progress;
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			Helper.RaiseException(ref _exception, streamingAssetsRepositoryDecompressOperation.exception);
			_streamingAssetsRepositoryDecompressOperation = null;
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

	private void OnStreamingAssetsRepositoryCacheFinished(IAsyncAction<IProgress> streamingAssetsRepositoryCacheOperation)
	{
		try
		{
			if (streamingAssetsRepositoryCacheOperation == null)
			{
				throw new NullReferenceException("IStreamingAssetsRepository.Cache passed to callback handler is null");
			}
			_frozenProgress = streamingAssetsRepositoryCacheOperation.progress;
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			Helper.RaiseException(ref _exception, streamingAssetsRepositoryCacheOperation.exception);
			_streamingAssetsRepositoryCacheOperation = null;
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

	private void OnLocalRepositoryDecompressFinished(IAsyncAction<IProgress> localRepositoryDecompressOperation)
	{
		try
		{
			if (localRepositoryDecompressOperation == null)
			{
				throw new NullReferenceException("ILocalRepository.Decompress passed to callback handler is null");
			}
			_frozenProgress = localRepositoryDecompressOperation.progress;
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			Helper.RaiseException(ref _exception, localRepositoryDecompressOperation.exception);
			_localRepositoryDecompressOperation = null;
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

	private void OnLocalRepositoryCacheFinished(IAsyncAction<IProgress> localRepositoryCacheOperation)
	{
		try
		{
			if (localRepositoryCacheOperation == null)
			{
				throw new NullReferenceException("ILocalRepository.Cache passed to callback handler is null");
			}
			_frozenProgress = localRepositoryCacheOperation.progress;
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			Helper.RaiseException(ref _exception, localRepositoryCacheOperation.exception);
			_localRepositoryCacheOperation = null;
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
	/// Guarded by _isFinished, so only the first call does work. It marks the handler finished,
	/// drops every repository and child reference, then runs _onFinished through
	/// Helper.IterateOverInvocationList and clears it, so the handlers run at most once. _exception
	/// and _frozenProgress are kept for readers. Exceptions thrown by the handlers are discarded
	/// and never reach _exception.
	/// </summary>
	private void FinalizeOperation()
	{
		if (_isFinished)
		{
			return;
		}
		try
		{
			// Set before the handlers run, so any finalize triggered from inside a handler returns
			// at the guard above.
			_isFinished = true;
			_bundleName = null;
			_localRepository = null;
			_streamingAssetsRepository = null;
			_unityCache = null;
			_localRepositoryDecompressOperation = null;
			_localRepositoryCacheOperation = null;
			_streamingAssetsRepositoryCheckOperation = null;
			_streamingAssetsRepositoryDecompressOperation = null;
			_streamingAssetsRepositoryCacheOperation = null;
		}
		catch (Exception e)
		{
			Helper.RaiseException(ref _exception, e);
		}
		try
		{
			if (_onFinished != null)
			{
				Helper.IterateOverInvocationList(_onFinished, this);
				_onFinished = null;
			}
		}
		catch (Exception)
		{
		}
	}
}
}
