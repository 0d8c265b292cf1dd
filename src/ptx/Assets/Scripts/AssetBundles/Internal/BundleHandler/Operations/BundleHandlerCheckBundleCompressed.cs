/*
 * Works out whether a named asset bundle is usable as is, present only in compressed form, or
 * absent, and reports the answer as an IBundleCheckResult through the IAsyncFunc interface. The
 * constructor runs the synchronous checks at once and in a fixed order: the local repository, the
 * streaming-assets ready copy, the Unity cache, and then the local state. Only a locally absent
 * bundle starts the asynchronous streaming-assets CheckCompressed child, and that child's callback
 * sets the result. Whichever path ends the work calls FinalizeOperation, which marks the operation
 * finished, drops the input references and invokes onFinished, possibly before the constructor has
 * returned. Cancel and GetEnumerator act only on the child operation while it runs.
 */
using Zenmetor.AsyncOperations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
	public sealed class BundleHandlerCheckBundleCompressed : IAsyncFunc<IBundleCheckResult>
	{
		#region Public methods

		/// <summary>
		/// All arguments except onFinished must be non-null; onFinished may be null and is then
		/// skipped at finalization. Because the constructor ends by running the checks, the
		/// operation can already be finished, and its callback already invoked, when the
		/// constructor returns.
		/// </summary>
		public BundleHandlerCheckBundleCompressed(string bundleName, ILocalRepository localRepository, IStreamingAssetsRepository streamingAssetsRepository, IUnityCache unityCache, Action<IAsyncFunc<IBundleCheckResult>> onFinished)
		{
			if (bundleName == null) { throw new ArgumentNullException("Asset bundle name is null"); }
			if (localRepository == null) { throw new ArgumentNullException("ILocalRepository is null"); }
			if (streamingAssetsRepository == null) { throw new ArgumentNullException("IStreamingAssetsRepository is null"); }
			if (unityCache == null) { throw new ArgumentNullException("IUnityCache is null"); }

			_bundleName = bundleName;
			_localRepository = localRepository;
			_streamingAssetsRepository = streamingAssetsRepository;
			_unityCache = unityCache;
			_onFinished = onFinished;

			// Must come after every field is assigned, since the checks read those fields and
			// FinalizeOperation nulls them.
			this.OnConstructorFinished();
		}

		/// <summary>
		/// After finalization _bundleName has been cleared, so a dump taken then shows a null name.
		/// </summary>
		public override string ToString()
		{
			return this.DumpToString(new Dictionary<string, object>(){
				{ "bundleName", _bundleName }
			});
		}

		#endregion // Public methods

		#region IAsyncOperation implementation

		/// <summary>
		/// Only sets the flag and forwards cancellation to the running child. The operation itself
		/// finishes when the child's callback runs, which then reports
		/// AsyncOperationCancelledException instead of a result. A second call, or a call after
		/// finishing, does nothing.
		/// </summary>
		void IAsyncOperation.Cancel()
		{
			if (_isFinished || _isCancelled) { return; }

			_isCancelled = true;

			if (_streamingAssetsRepositoryCheckCompressedOperation != null)
			{
				_streamingAssetsRepositoryCheckCompressedOperation.Cancel();
			}
		}

		/// <summary>
		/// Each pass of the loop replays the child operation's steps. When that produces no step,
		/// one null is yielded so the loop hands control back to the caller instead of spinning
		/// until a callback sets _isFinished.
		/// </summary>
		System.Collections.IEnumerator IAsyncOperation.GetEnumerator()
		{
			while (!_isFinished)
			{
				var wasYield = false;

				foreach (var step in Helper.GetTestableEnumerable(_streamingAssetsRepositoryCheckCompressedOperation)) { yield return step; wasYield = true; }

				if (!wasYield) { yield return null; }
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

		IBundleCheckResult IAsyncFunc<IBundleCheckResult>.result
		{
			get { return _bundleCheckResult; }
		}

		#endregion // IAsyncOperation implementation

		#region Private methods

		/// <summary>
		/// Nested logger whose constructor sets the name under which this operation logs.
		/// </summary>
		private sealed class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName(@"Package.AssetBundles.Handlers.BundleHandler.CheckCompressed");
			}
		}

		/// <summary>
		/// Picks the result from the first source that reports the bundle as ready. For example, a
		/// local state of Compressed, with streaming assets not ready and nothing in the Unity
		/// cache, gives BundleState.Compressed with the local size. A local state of Absent in the
		/// same situation defers the answer to the asynchronous check.
		/// </summary>
		private void OnConstructorFinished()
		{
			// Starts as true so that every synchronous outcome, including an exception, finalizes
			// here; only the branch that hands off to the child operation clears it.
			var finalizeWhenExitFromTryCatchBlock = true;

			try
			{
				// A null return is treated as a broken contract and, like any thrown exception,
				// ends in the catch and then in FinalizeOperation.
				var localRepositoryCheckResult = _localRepository.Check(_bundleName);

				if (localRepositoryCheckResult == null)
				{
					throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
				}

				if (localRepositoryCheckResult.localBundleState == LocalBundleState.Ready)
				{
					// В случае NIDF:
					// GamePackage::CheckAllCompressedAvailability(...)
					// AssetBundleChecker::IsCompressedAvailable(...)
					// AssetBundleManager::IsMetaBundleUncompressed(...)
					// AssetBundleInfo::CheckAvailability(...)
					// AssetBundleInfo::IsUncompressed() возвращает false !!!
					_bundleCheckResult = new BundleCheckResult(BundleState.Ready, localRepositoryCheckResult.localBundleSize);
				}
				else
				{
					var streamingAssetsRepositoryResult = _streamingAssetsRepository.CheckReady(_bundleName);

					if (streamingAssetsRepositoryResult == null)
					{
						throw new NotSupportedException("IStreamingAssetsRepository.CheckReady both result and exception is null");
					}

					if (streamingAssetsRepositoryResult.localBundleState == LocalBundleState.Ready)
					{
						// В случае NIDF:
						// Gamepackage::CheckAllCompressedAvailability(...)
						// AssetBundleChecker::IsCompressedAvailable(...)
						// AssetBundleManager::IsMetaBundleUncompressed(...)
						// AssetBundleInfo::CheckAvailability(...)
						// AssetBundleInfo::IsUncompressed() возвращает false !!!
						_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsRepositoryResult.localBundleSize);
					}
					else
					{
						var isCached = _unityCache.Check(_bundleName);

						if (isCached)
						{
							// No size is passed here, unlike in the repository branches.
							_bundleCheckResult = new BundleCheckResult(BundleState.Ready);
						}
						else
						{
							switch (localRepositoryCheckResult.localBundleState)
							{
								case LocalBundleState.Ready:
									// Этот случай уже проверен ранее. Если код сюда дошел, то значит это ошибка.
									throw new NotSupportedException("ILocalRepository.Check.result.localBundleState is not LocalBundleState.Ready and then it is later");
								// Both local states map to BundleState.Compressed with the size
								// the local repository reported.
								case LocalBundleState.RequiresCaching:
								case LocalBundleState.Compressed:
									_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, localRepositoryCheckResult.localBundleSize);
									break;
								case LocalBundleState.Absent:
									// The callback passed here takes over finalization. The child
									// is stored so that Cancel and GetEnumerator can reach it.
									_streamingAssetsRepositoryCheckCompressedOperation = _streamingAssetsRepository.CheckCompressed(_bundleName, this.OnStreamingAssetsRepositoryCheckCompressedFinished);
									if (_streamingAssetsRepositoryCheckCompressedOperation == null)
									{
										throw new NullReferenceException(string.Format("IStreamingAssetsRepository.CheckCompressed is null"));
									}

									finalizeWhenExitFromTryCatchBlock = false;

									break;

								default:
									throw new NotSupportedException("ILocalRepository.Check.result.localBundleState=" + localRepositoryCheckResult.localBundleState);
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Exceptions are not rethrown. They are handed to Helper.RaiseException with
				// _exception by reference, and that field is what the exception property returns;
				// the finally block still finalizes.
				Helper.RaiseException(ref _exception, exception);
			}
			finally
			{
				if (finalizeWhenExitFromTryCatchBlock)
				{
					this.FinalizeOperation();
				}
			}
		}

		/// <summary>
		/// Runs when the streaming-assets compressed check completes, and always finalizes in its
		/// finally block whatever happened. A cancellation takes precedence over the child's own
		/// result or exception. Otherwise Ready maps to Ready, RequiresCaching or Compressed maps
		/// to Compressed, and Absent maps to Absent, each carrying the child's reported size.
		/// </summary>
		private void OnStreamingAssetsRepositoryCheckCompressedFinished(IAsyncFunc<ILocalCheckResult> streamingAssetsRepositoryCheckCompressedOperation)
		{
			try
			{
				// Проверяем результаты

				if (streamingAssetsRepositoryCheckCompressedOperation == null)
				{
					throw new NullReferenceException("IStreamingAssetsRepository.CheckCompressed passed to callback handler is null");
				}

				if (_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if (streamingAssetsRepositoryCheckCompressedOperation.exception != null)
					{
						Helper.RaiseException(ref _exception, streamingAssetsRepositoryCheckCompressedOperation.exception);
					}
					else if (streamingAssetsRepositoryCheckCompressedOperation.result != null)
					{
						switch (streamingAssetsRepositoryCheckCompressedOperation.result.localBundleState)
						{
							case LocalBundleState.Ready:
								// В случае NIDF:
								// Gamepackage::CheckAllCompressedAvailability(...)
								// AssetBundleChecker::IsCompressedAvailable(...)
								// AssetBundleManager::IsMetaBundleUncompressed(...)
								// AssetBundleInfo::CheckAvailability(...)
								// AssetBundleInfo::IsUncompressed() возвращает false !!!
								_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsRepositoryCheckCompressedOperation.result.localBundleSize);
								break;
							case LocalBundleState.RequiresCaching:
							case LocalBundleState.Compressed:
								_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, streamingAssetsRepositoryCheckCompressedOperation.result.localBundleSize);
								break;
							case LocalBundleState.Absent:
								// В случае NIDF:
								// NativeInterface :: CheckAssetBundleFilesPresence()
								// AssetBundleChecker :: CheckBundleFilePresence()
								//     В случае проверки одноранговых бандлов сопровождающиеся
								//     запрос в AssetBundleChecker::CheckBundleMetadataFilePresence()
								//     обернут в AssetBundleChecker::GetInstance().IsBundleAvailable() ...
								// ... чтобы интернет-запросы проверок ССР-ок не выполняюлись при отсутствии интернет-соединения!!!
								//	Т.о. при работе без интернет-соединения абстайма при проверке отсутствия бандлов не будет!!!
								_bundleCheckResult = new BundleCheckResult(BundleState.Absent, streamingAssetsRepositoryCheckCompressedOperation.result.localBundleSize);
								break;
							default:
								Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.CheckCompressed.result.localBundleState=" + streamingAssetsRepositoryCheckCompressedOperation.result.localBundleState));
								break;
						}
					}
					else
					{
						Helper.RaiseException(ref _exception, new NotSupportedException("IStreamingAssetsRepository.CheckCompressed both result and exception is null"));
					}
				}
			}
			catch (Exception exception)
			{
				Helper.RaiseException(ref _exception, exception);
			}
			finally
			{
				this.FinalizeOperation();
			}
		}

		/// <summary>
		/// The _isFinished guard makes repeated calls harmless, so both the constructor and the
		/// callback can call it. The result and exception fields are not cleared, so callers can
		/// still read them after the operation finishes.
		/// </summary>
		private void FinalizeOperation()
		{
			if (_isFinished) { return; }

			// Завершаем операцию
			try
			{
				_isFinished = true;

				// Очищаем ссылки, чтобы разорвать циклические ссылки GC.
				_bundleName = null;
				_localRepository = null;
				_streamingAssetsRepository = null;
				_unityCache = null;

				_streamingAssetsRepositoryCheckCompressedOperation = null;
			}
			catch (Exception exception)
			{
				Helper.RaiseException(ref _exception, exception);
			}

			// Вызываем callback, проводим очистку
			try
			{
				if (_onFinished != null)
				{
					// Subscribers receive this operation so they can read its result and
					// exception. The reference is cleared afterwards, and _isFinished already
					// blocks re-entry, so the callback runs at most once; anything thrown while
					// invoking it is discarded by the empty catch.
					Helper.IterateOverInvocationList(_onFinished, this);
					_onFinished = null;
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion // Private methods

		#region Private fields

		// Входные параметры
		private string _bundleName;
		private ILocalRepository _localRepository;
		private IStreamingAssetsRepository _streamingAssetsRepository;
		private IUnityCache _unityCache;
		/// <summary>
		/// May be null; FinalizeOperation then skips the notification.
		/// </summary>
		private Action<IAsyncFunc<IBundleCheckResult>> _onFinished;

		// Дочерние операции
		private IAsyncFunc<ILocalCheckResult> _streamingAssetsRepositoryCheckCompressedOperation;

		// Выходные параметры

		// Флаг отмены
		private bool _isCancelled = false;

		// Флаг окончания
		private bool _isFinished = false;

		// Результат проверки бандла
		private IBundleCheckResult _bundleCheckResult;

		// Исключение, которое произошло при ходе асинхронной операции.
		private Exception _exception = null;

		#endregion // Private fields

	}
}
