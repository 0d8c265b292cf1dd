/*
 * Resolves whether a named asset bundle is available and, when it exists nowhere locally,
 * downloads it into the local repository path, reporting download progress and a
 * BundleCheckResult. The constructor checks the local repository, the streaming assets CheckReady
 * and the cache, and settles Ready or Compressed at once when it can. If the bundle is absent
 * locally, it starts an asynchronous streaming assets CheckCompressed, whose callback either
 * settles the state or starts the online download. The download's callback maps the remote state
 * to a result; when the remote bundle was available, it re-checks the local repository to choose
 * the final state. FinalizeOperation clears the shared child fields and notifies _onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
public sealed class BundleHandlerDownloadBundle : IAsyncFunc<IDownloadProgress, IBundleCheckResult>
{
	private sealed class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName("Package.AssetBundles.Handlers.BundleHandler.Download");
		}
	}

	private string _bundleName;
	private IOnlineRepository _onlineRepository;
	private ILocalRepository _localRepository;
	private IStreamingAssetsRepository _streamingAssetsRepository;
	private IUnityCache _unityCache;
	private Action<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> _onFinished;
	/// <summary>
	/// Set when its step starts and cleared by its callback or by FinalizeOperation. Cancel and
	/// GetEnumerator read both fields; progress reads only the download.
	/// </summary>
	private IAsyncFunc<ILocalCheckResult> _streamingAssetsCheckCompressedOperation;
	private IAsyncFunc<IDownloadProgress, IRemoteCheckResult> _onlineRepositoryDownloadToLocalFolderOperation;
	/// <summary>
	/// Last known progress. GetProgress returns it whenever no download is running, including after
	/// finalization.
	/// </summary>
	private IDownloadProgress _frozenDownloadProgress;
	private bool _isCancelled;
	private bool _isFinished;
	/// <summary>
	/// Assigned only on paths that settle a state. Cancellation can happen only while a child runs,
	/// before any assignment, so a cancelled run leaves it null.
	/// </summary>
	private IBundleCheckResult _bundleCheckResult;
	private Exception _exception;
	
	public BundleHandlerDownloadBundle(
		string bundleName,
		IOnlineRepository onlineRepository,
		ILocalRepository localRepository,
		IStreamingAssetsRepository streamingAssetsRepository,
		IUnityCache unityCache,
		Action<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> onFinished
		)
	{
		// These null checks throw before any state is set. onFinished may be null;
		// FinalizeOperation checks it.
		if (bundleName == null)
		{
			throw new ArgumentNullException("Asset bundle name is null");
		}
		if (onlineRepository == null)
		{
			throw new ArgumentNullException("IOnlineRepository is null");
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
		_onlineRepository = onlineRepository;
		_localRepository = localRepository;
		_streamingAssetsRepository = streamingAssetsRepository;
		_unityCache = unityCache;
		_onFinished = onFinished;
		// Work starts inside the constructor, so every path that resolves without a child
		// operation finishes and runs onFinished before construction returns.
		OnConstructorFinished();
	}

	/// <summary>
	/// Flags cancellation and forwards Cancel to the running child. The child's callback then
	/// records AsyncOperationCancelledException and finalizes. A call after finishing, or a
	/// repeated call, does nothing.
	/// </summary>
	void IAsyncOperation.Cancel()
	{
		if (_isFinished || _isCancelled)
		{
			return;
		}
		_isCancelled = true;
		if (_streamingAssetsCheckCompressedOperation != null)
		{
			_streamingAssetsCheckCompressedOperation.Cancel();
		}
		if (_onlineRepositoryDownloadToLocalFolderOperation != null)
		{
			_onlineRepositoryDownloadToLocalFolderOperation.Cancel();
		}
	}

	/// <summary>
	/// Until finished, drains the check's steps and then the download's steps on each pass. It
	/// yields null when neither produced a step, so each pass yields at least once.
	/// </summary>
	IEnumerator IAsyncOperation.GetEnumerator()
	{
		while (!_isFinished)
		{
			var wasYield = false;
			foreach (object step in Helper.GetTestableEnumerable(_streamingAssetsCheckCompressedOperation))
			{
				yield return step;
				wasYield = true;
			}
			foreach (object step in Helper.GetTestableEnumerable(_onlineRepositoryDownloadToLocalFolderOperation))
			{
				yield return step;
				wasYield = true;
			}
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

	IDownloadProgress IAsyncFunc<IDownloadProgress, IBundleCheckResult>.progress
	{
		// Reading progress stores the value as the snapshot, so it persists after the download
		// field is cleared.
		get { return _frozenDownloadProgress = GetProgress(); }
	}

	IBundleCheckResult IAsyncFunc<IDownloadProgress, IBundleCheckResult>.result
	{
		get { return _bundleCheckResult; }
	}

	public override string ToString()
	{
		return this.DumpToString(new Dictionary<string,object>
		{
			{"bundleName", _bundleName}
		});
	}
	
	/// <summary>
	/// Only the download reports live progress. Otherwise the snapshot is returned, or, if none
	/// exists, a 0.0 preset whose size arguments are null.
	/// </summary>
	private IDownloadProgress GetProgress()
	{
		if (_onlineRepositoryDownloadToLocalFolderOperation != null)
		{
			return _onlineRepositoryDownloadToLocalFolderOperation.progress;
		}
		if (_frozenDownloadProgress != null)
		{
			return _frozenDownloadProgress;
		}
		return new PresetDownloadProgress(0.0f, null, null);
	}
	
	private void OnConstructorFinished()
	{
		// Stays true on every path that ends here, so finally finalizes. It turns false only once
		// a child operation has started, whose callback will finalize instead.
		var dontFinalize = true;		
		try
		{
			_frozenDownloadProgress = GetProgress();
			var localCheckResult = _localRepository.Check(_bundleName);
			if (localCheckResult == null)
			{
				throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
			}
			// Ready locally: progress is 1.0 with the local size passed as both size arguments,
			// the result is Ready with that size, and the streaming assets and cache checks are
			// skipped.
			if (localCheckResult.localBundleState == LocalBundleState.Ready)
			{
				_frozenDownloadProgress = new PresetDownloadProgress(1.0f, localCheckResult.localBundleSize, localCheckResult.localBundleSize);
				_bundleCheckResult = new BundleCheckResult(BundleState.Ready, localCheckResult.localBundleSize);
				return;
			}
			var streamingAssetsLocalCheckResult = _streamingAssetsRepository.CheckReady(_bundleName);
			if (streamingAssetsLocalCheckResult == null)
			{
				throw new NotSupportedException("IStreamingAssetsRepository.CheckReady both result and exception is null");
			}
			if (streamingAssetsLocalCheckResult.localBundleState == LocalBundleState.Ready)
			{
				_frozenDownloadProgress = new PresetDownloadProgress(1.0f, streamingAssetsLocalCheckResult.localBundleSize, streamingAssetsLocalCheckResult.localBundleSize);
				_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsLocalCheckResult.localBundleSize);
				return;
			}
			// A cache hit carries no size, so both progress sizes and the result size are null.
			var unityCacheCheckResult = _unityCache.Check(_bundleName);
			if (unityCacheCheckResult)
			{
				_frozenDownloadProgress = new PresetDownloadProgress(1.0f, null, null);
				_bundleCheckResult = new BundleCheckResult(BundleState.Ready, null);
				return;
			}
			// Only the local state decides the next step; the other two checks feed only the ready
			// shortcuts above. The Ready case is reached only if the state reads Ready here after
			// reading otherwise at the first check.
			switch (localCheckResult.localBundleState)
			{
			case LocalBundleState.Ready:
				throw new NotSupportedException("ILocalRepository.Check.result.localBundleState is not LocalBundleState.Ready and then it is later");
			// A local copy that needs caching or decompression counts as Compressed. Nothing is
			// downloaded, and the operation finishes here with progress 1.0.
			case LocalBundleState.RequiresCaching:
			case LocalBundleState.Compressed:
				_frozenDownloadProgress = new PresetDownloadProgress(1.0f, localCheckResult.localBundleSize, localCheckResult.localBundleSize);
				_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, localCheckResult.localBundleSize);
				break;
			case LocalBundleState.Absent:
				// Absent locally: progress restarts at 0.0, with 0 as the second argument and the
				// local check's size as the third. The streaming assets copy is then checked
				// before any download.
				_frozenDownloadProgress = new PresetDownloadProgress(0.0f, 0, localCheckResult.localBundleSize);
				_streamingAssetsCheckCompressedOperation = _streamingAssetsRepository.CheckCompressed(_bundleName, OnStreamingAssetsRepositoryCheckCompressedFinished);
				if (_streamingAssetsCheckCompressedOperation == null)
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
	/// Completion callback of CheckCompressed. It settles the result, starts the download, or
	/// records an error; only a started download keeps the operation open.
	/// </summary>
	private void OnStreamingAssetsRepositoryCheckCompressedFinished(IAsyncFunc<ILocalCheckResult> streamingAssetsCheckCompressedOperation)
	{
		var dontFinalize = true;		
		try
		{
			if (streamingAssetsCheckCompressedOperation == null)
			{
				throw new NullReferenceException("IStreamingAssetsRepository.CheckCompressed passed to callback handler is null");
			}
			// When cancelled, the check result is ignored and finally finalizes, because
			// dontFinalize is still true.
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			if (streamingAssetsCheckCompressedOperation.exception == null)
			{
				if (streamingAssetsCheckCompressedOperation.result != null)
				{
					// The streaming assets state maps as the local one does in the constructor:
					// Ready to Ready, and RequiresCaching or Compressed to Compressed, each with
					// progress 1.0 and the reported size passed twice.
					switch (streamingAssetsCheckCompressedOperation.result.localBundleState)
					{
					case LocalBundleState.Ready:
						_frozenDownloadProgress = new PresetDownloadProgress(1.0f, streamingAssetsCheckCompressedOperation.result.localBundleSize, streamingAssetsCheckCompressedOperation.result.localBundleSize);
						_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsCheckCompressedOperation.result.localBundleSize);
						break;
					case LocalBundleState.RequiresCaching:
					case LocalBundleState.Compressed:
						_frozenDownloadProgress = new PresetDownloadProgress(1.0f, streamingAssetsCheckCompressedOperation.result.localBundleSize, streamingAssetsCheckCompressedOperation.result.localBundleSize);
						_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, streamingAssetsCheckCompressedOperation.result.localBundleSize);
						break;
					case LocalBundleState.Absent:
						_frozenDownloadProgress = new PresetDownloadProgress(0.0f, 0, streamingAssetsCheckCompressedOperation.result.localBundleSize);
						// Downloads only when the streaming assets copy is also absent, targeting
						// the local repository's path; the download's callback re-checks that
						// repository.
						_onlineRepositoryDownloadToLocalFolderOperation = _onlineRepository.DownloadToLocalFolder(_bundleName, _localRepository.path, OnOnlineRepositoryDownloadToLocalFolderFinished);
						if (_onlineRepositoryDownloadToLocalFolderOperation == null)
						{
							throw new NullReferenceException("IOnlineRepository.DownloadToLocalFolder is null");
						}
						dontFinalize = false;
						break;
					default:
						Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.CheckCompressed.result.localBundleState=" + streamingAssetsCheckCompressedOperation.result.localBundleState));
						break;
					}
				}
				else
				{
					Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.CheckCompressed both result and exception is null"));
				}
			}
			// Reached on every path that is not cancelled, success included. Only the check field
			// is cleared, so a download just started stays visible to Cancel, the enumerator and
			// progress.
			Helper.RaiseException(ref _exception, streamingAssetsCheckCompressedOperation.exception);
			_streamingAssetsCheckCompressedOperation = null;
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
	/// Completion callback of the download. It always finalizes, because no step follows; the
	/// download's final progress is kept as the snapshot.
	/// </summary>
	private void OnOnlineRepositoryDownloadToLocalFolderFinished(IAsyncFunc<IDownloadProgress, IRemoteCheckResult> onlineRepositoryDownloadToLocalFolderOperation)
	{
		try
		{
			if (onlineRepositoryDownloadToLocalFolderOperation == null)
			{
				throw new NullReferenceException("IOnlineRepository.DownloadToLocalFolder passed to callback handler is null");
			}
			// The snapshot is taken before the cancel check, so a cancelled download still reports
			// its last progress.
			_frozenDownloadProgress = onlineRepositoryDownloadToLocalFolderOperation.progress;
			if (_isCancelled)
			{
				Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				return;
			}
			if (onlineRepositoryDownloadToLocalFolderOperation.exception == null)
			{
				if (onlineRepositoryDownloadToLocalFolderOperation.result != null)
				{
					switch (onlineRepositoryDownloadToLocalFolderOperation.result.remoteBundleState)
					{
					// NoConnection maps to Unknown and NotAvailable maps to Absent, both carrying
					// the remote size.
					case RemoteBundleState.NoConnection:
						_bundleCheckResult = new BundleCheckResult(BundleState.Unknown, onlineRepositoryDownloadToLocalFolderOperation.result.remoteBundleSize);
						break;
					case RemoteBundleState.NotAvailable:
						_bundleCheckResult = new BundleCheckResult(BundleState.Absent, onlineRepositoryDownloadToLocalFolderOperation.result.remoteBundleSize);
						break;
					case RemoteBundleState.Available:
						// Available: the final state comes from a fresh local Check rather than
						// from the remote result. A local copy now reads as Ready or Compressed,
						// and a still-absent one as AvailableOnline, each with the local size.
						var localCheckResult = _localRepository.Check(_bundleName);
						if (localCheckResult != null)
						{
							switch (localCheckResult.localBundleState)
							{
							case LocalBundleState.Ready:
								_bundleCheckResult = new BundleCheckResult(BundleState.Ready, localCheckResult.localBundleSize);
								break;
							case LocalBundleState.RequiresCaching:
							case LocalBundleState.Compressed:
								_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, localCheckResult.localBundleSize);
								break;
							case LocalBundleState.Absent:
								_bundleCheckResult = new BundleCheckResult(BundleState.AvailableOnline, localCheckResult.localBundleSize);
								break;
							default:
								Helper.RaiseException(ref _exception, new NotSupportedException("ILocalRepository.Check.result.localBundleState=" + localCheckResult.localBundleState));
								break;
							}
						}
						else
						{
							Helper.RaiseException(ref _exception, new NotSupportedException("ILocalRepository.Check both result and exception is null"));
						}
						break;
					default:
						Helper.RaiseException(ref _exception, new NotSupportedException("IOnlineRepository.DownloadToLocalFolder.result.remoteBundleState=" + onlineRepositoryDownloadToLocalFolderOperation.result.remoteBundleState));
						break;
					}
				}
				else
				{
					Helper.RaiseException(ref _exception, new NotSupportedException("IOnlineRepository.DownloadToLocalFolder both result and exception is null"));
				}
			}
			// Hands the download's own exception to Helper.RaiseException. On the success branches
			// above this value is null.
			Helper.RaiseException(ref _exception, onlineRepositoryDownloadToLocalFolderOperation.exception);
			_onlineRepositoryDownloadToLocalFolderOperation = null;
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
	/// drops repository and child references, then invokes _onFinished through
	/// Helper.IterateOverInvocationList and clears it. _bundleCheckResult, _exception and the
	/// snapshot are kept for readers, and handler exceptions are discarded without reaching
	/// _exception.
	/// </summary>
	private void FinalizeOperation()
	{
		if (_isFinished)
		{
			return;
		}
		try
		{
			_isFinished = true;
			_bundleName = null;
			_onlineRepository = null;
			_localRepository = null;
			_streamingAssetsRepository = null;
			_unityCache = null;
			_streamingAssetsCheckCompressedOperation = null;
			_onlineRepositoryDownloadToLocalFolderOperation = null;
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
