/*
 * Determines where a named asset bundle can be obtained, falling back to an online repository when
 * no local copy exists, and exposes the answer as an IBundleCheckResult through the IAsyncFunc
 * interface. The constructor runs the synchronous checks of the local repository, the
 * streaming-assets ready copy and the Unity cache. A locally absent bundle starts the
 * streaming-assets CheckCompressed child, and if that child also reports Absent, its callback
 * starts the online Check child. Control therefore moves from the constructor to the first
 * callback and then to the second, and the last stage reached calls FinalizeOperation. That call
 * marks the operation finished, releases references and invokes onFinished, while Cancel and
 * GetEnumerator work with whichever child fields are set.
 */
using Zenmetor.AsyncOperations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
	public sealed class BundleHandlerCheckBundleOnline : IAsyncFunc<IBundleCheckResult>
	{
		#region Public methods

		/// <summary>
		/// Every argument except onFinished must be non-null, and that includes the online
		/// repository. The checks run inside the constructor, so the operation may already be
		/// finished when it returns.
		/// </summary>
		public BundleHandlerCheckBundleOnline(string bundleName, IOnlineRepository onlineRepository, ILocalRepository localRepository, IStreamingAssetsRepository streamingAssetsRepository, IUnityCache unityCache, Action<IAsyncFunc<IBundleCheckResult>> onFinished)
		{
			if (bundleName == null) { throw new ArgumentNullException("Asset bundle name is null"); }
			if (onlineRepository == null) { throw new ArgumentNullException("IOnlineRepository is null"); }
			if (localRepository == null) { throw new ArgumentNullException("ILocalRepository is null"); }
			if (streamingAssetsRepository == null) { throw new ArgumentNullException("IStreamingAssetsRepository is null"); }
			if (unityCache == null) { throw new ArgumentNullException("IUnityCache is null"); }

			_bundleName = bundleName;
			_onlineRepository = onlineRepository;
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
		/// Sets the flag and forwards cancellation to each child field that is set. The
		/// streaming-assets child stays referenced after its callback has started the online check,
		/// so both may receive Cancel. The operation finishes when the next callback runs and
		/// reports AsyncOperationCancelledException.
		/// </summary>
		void IAsyncOperation.Cancel()
		{
			if (_isFinished || _isCancelled) { return; }

			_isCancelled = true;

			if (_streamingAssetsRepositoryCheckCompressedOperation != null)
			{
				_streamingAssetsRepositoryCheckCompressedOperation.Cancel();
			}
			if (_onlineRepositoryCheckOperation != null)
			{
				_onlineRepositoryCheckOperation.Cancel();
			}
		}

		/// <summary>
		/// Each pass replays the streaming-assets child's steps and then the online child's. A
		/// single null is yielded if neither produced a step, so control returns to the caller
		/// while a callback is still pending.
		/// </summary>
		System.Collections.IEnumerator IAsyncOperation.GetEnumerator()
		{
			while (!_isFinished)
			{
				var wasYield = false;

				foreach (var step in Helper.GetTestableEnumerable(_streamingAssetsRepositoryCheckCompressedOperation)) { yield return step; wasYield = true; }
				foreach (var step in Helper.GetTestableEnumerable(_onlineRepositoryCheckOperation)) { yield return step; wasYield = true; }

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
				SetLoggerName(@"Package.AssetBundles.Handlers.BundleHandler.CheckOnline");
			}
		}

		/// <summary>
		/// Follows the same synchronous order as the compressed-only check; the two differ only
		/// after the streaming-assets compressed check. Example: local Absent, streaming assets not
		/// ready and nothing cached leads to CheckCompressed. If that reports Absent, the online
		/// Check runs, and an online Available with size S ends as AvailableOnline with S.
		/// </summary>
		private void OnConstructorFinished()
		{
			// Starts as true so that every synchronous outcome, including an exception, finalizes
			// here; only the hand-off to the child operation clears it.
			var finalizeWhenExitFromTryCatchBlock = true;

			try
			{
				// A null return is treated as a broken contract and ends in the catch, followed by
				// finalization.
				var localRepositoryCheckResult = _localRepository.Check(_bundleName);

				if (localRepositoryCheckResult == null)
				{
					throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
				}

				if (localRepositoryCheckResult.localBundleState == LocalBundleState.Ready)
				{
					// В случае NIDF:
					// Gamepackage::CheckAllBundlesAvailability(...)
					// AssetBundleChecker::IsBundleAvailable(...)
					// AssetBundleManager::GetBundleSafeDependenceParameter(...)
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
						// Gamepackage::CheckAllBundlesAvailability(...)
						// AssetBundleChecker::IsBundleAvailable(...)
						// AssetBundleManager::GetBundleSafeDependenceParameter(...)
						// AssetBundleInfo::CheckAvailability(...)
						// AssetBundleInfo::IsUncompressed() возвращает false !!!
						_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsRepositoryResult.localBundleSize);
					}
					else
					{
						var isCached = _unityCache.Check(_bundleName);

						// A cached bundle counts as Ready, and no size is passed.
						if (isCached)
						{
							// В случае NIDF:
							// NativeInterface :: CheckAssetBundleFilesPresence()
							// AssetBundleChecker :: CheckBundleFilePresence()
							//     В случае проверки одноранговых бандлов сопровождающиеся
							//     запрос в AssetBundleChecker::CheckBundleMetadataFilePresence()
							//     обернут в AssetBundleChecker::GetInstance().IsBundleAvailable() ...
							// ... чтобы интернет-запросы проверок ССР-ок не выполняюлись при отсутствии интернет-соединения!!!
							//	Т.о. при работе без интернет-соединения абстайма при проверке отсутствия бандлов не будет!!!
							_bundleCheckResult = new BundleCheckResult(BundleState.Ready);
						}
						else
						{
							switch (localRepositoryCheckResult.localBundleState)
							{
								case LocalBundleState.Ready:
									// Этот случай уже проверен ранее. Если код сюда дошел, то значит это ошибка.
									throw new NotSupportedException("ILocalRepository.Check.result.localBundleState is not LocalBundleState.Ready and then it is later");
								// Both states give BundleState.Compressed with the local size, and
								// no further source is consulted.
								case LocalBundleState.RequiresCaching:
								case LocalBundleState.Compressed:
									// В случае NIDF:
									// AssetBundleChecker::IsBundleAvailable()
									// AssetBundleChecker::CheckBundleFilePresence(), useGlobalBundleZip = false
									// AssetBundleChecker::CheckBundleMetadataFilePresence()
									// INativeInterface::IsAssetBundleFilesSafeToUse()
									// INativeInterface::CheckAssetBundleFiles()
									//     В зависимости от параметров возвращает:
									//     AVAIL_META_COMPRESSED_META_AND_OTHER_FILES =  8,
									//     AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES    =  1,
									//     AVAIL_UNCOMPRESSED_NO_META                 =  11
									// Т.е. при возврате значений:
									// AVAIL_META_COMPRESSED_META_AND_OTHER_FILES ничего не проверяется и в статус-бар пишется OK!
									// AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES отрицательно проверяется в:
									//     AssetBundleChecker::IsBundleAvailable()
									//     и в статус-бар пишется код AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES
									// AVAIL_UNCOMPRESSED_NO_META отрицательно проверяется в:
									//     AssetBundleChecker::CheckBundleMetadataFilePresence()
									//     и в статус-бар пишется код AVAIL_UNCOMPRESSED_NO_META/MISSING_METADATA_FILE
									// Таким образом абстайм прописывается только при коде AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES!!!
									// Поэтому чтобы не допускать абстайма необходимо приводить сжатый кэш к Ready
									// предварительной раскомпрессией.
									_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, localRepositoryCheckResult.localBundleSize);
									break;
								case LocalBundleState.Absent:
									// The callback takes over finalization, and the stored child
									// is what Cancel and GetEnumerator act on. If the call returns
									// null, the throw below happens while the flag is still true,
									// so finalization happens here.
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
				// _exception by reference, which backs the exception property, and the finally
				// block still finalizes.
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
		/// Has its own finalize flag because an Absent result passes the job of finishing to the
		/// online check's callback; every other outcome finalizes here. Cancellation is checked
		/// first and takes precedence over the child's outcome.
		/// </summary>
		private void OnStreamingAssetsRepositoryCheckCompressedFinished(IAsyncFunc<ILocalCheckResult> streamingAssetsRepositoryCheckCompressedOperation)
		{
			var finalizeWhenExitFromTryCatchBlock = true;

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

						// Drops the failed child right away; FinalizeOperation would clear it as
						// well.
						_streamingAssetsRepositoryCheckCompressedOperation = null;
					}
					else if (streamingAssetsRepositoryCheckCompressedOperation.result != null)
					{
						switch (streamingAssetsRepositoryCheckCompressedOperation.result.localBundleState)
						{
							// Ready and the compressed states carry the streaming-assets size, as
							// in the synchronous branches.
							case LocalBundleState.Ready:
								// В случае NIDF:
								// Gamepackage::CheckAllBundlesAvailability(...)
								// AssetBundleChecker::IsBundleAvailable(...)
								// AssetBundleManager::GetBundleSafeDependenceParameter(...)
								// AssetBundleInfo::CheckAvailability(...)
								// AssetBundleInfo::IsUncompressed() возвращает false !!!
								_bundleCheckResult = new BundleCheckResult(BundleState.Ready, streamingAssetsRepositoryCheckCompressedOperation.result.localBundleSize);
								break;
							case LocalBundleState.RequiresCaching:
							case LocalBundleState.Compressed:
								// В случае NIDF:
								// AssetBundleChecker::IsBundleAvailable()
								// AssetBundleChecker::CheckBundleFilePresence(), useGlobalBundleZip = false
								// AssetBundleChecker::CheckBundleMetadataFilePresence()
								// INativeInterface::IsAssetBundleFilesSafeToUse()
								// INativeInterface::CheckAssetBundleFiles()
								//     В зависимости от параметров возвращает:
								//     AVAIL_META_COMPRESSED_META_AND_OTHER_FILES =  8,
								//     AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES    =  1,
								//     AVAIL_UNCOMPRESSED_NO_META                 =  11
								// Т.е. при возврате значений:
								// AVAIL_META_COMPRESSED_META_AND_OTHER_FILES ничего не проверяется и в статус-бар пишется OK!
								// AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES отрицательно проверяется в:
								//     AssetBundleChecker::IsBundleAvailable()
								//     и в статус-бар пишется код AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES
								// AVAIL_UNCOMPRESSED_NO_META отрицательно проверяется в:
								//     AssetBundleChecker::CheckBundleMetadataFilePresence()
								//     и в статус-бар пишется код AVAIL_UNCOMPRESSED_NO_META/MISSING_METADATA_FILE
								// Таким образом абстайм прописывается только при коде AVAIL_UNCOMPRESSED_META_AND_OTHER_FILES!!!
								// Поэтому чтобы не допускать абстайма необходимо приводить сжатый кэш к Ready
								// предварительной раскомпрессией.
								_bundleCheckResult = new BundleCheckResult(BundleState.Compressed, streamingAssetsRepositoryCheckCompressedOperation.result.localBundleSize);
								break;
							case LocalBundleState.Absent:
								// Started from inside this callback, so the online check only ever
								// runs after the streaming-assets check has completed. A null
								// return throws before the flag is cleared, so this callback still
								// finalizes.
								_onlineRepositoryCheckOperation = _onlineRepository.Check(_bundleName, this.OnOnlineRepositoryCheckFinished);
								if (_onlineRepositoryCheckOperation == null)
								{
									throw new NullReferenceException(string.Format("IOnlineRepository.Check is null"));
								}

								finalizeWhenExitFromTryCatchBlock = false;

								break;
							default:
								// An unknown state records an error without throwing, leaves the
								// result unset, and finalizes here.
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
				if (finalizeWhenExitFromTryCatchBlock)
				{
					this.FinalizeOperation();
				}
			}
		}

		/// <summary>
		/// The last stage, which always finalizes in its finally block. Cancellation takes
		/// precedence over the child's outcome. Otherwise Available maps to AvailableOnline with
		/// the remote size, NotAvailable maps to Absent with the remote size, NoConnection maps to
		/// Unknown, and any other state becomes a NotSupportedException.
		/// </summary>
		private void OnOnlineRepositoryCheckFinished(IAsyncFunc<IRemoteCheckResult> onlineRepositoryCheckOperation)
		{
			try
			{
				// Проверяем результаты

				if (onlineRepositoryCheckOperation == null)
				{
					throw new NullReferenceException("IOnlineRepository.Check passed to callback handler is null");
				}

				if (_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if (onlineRepositoryCheckOperation.exception != null)
					{
						Helper.RaiseException(ref _exception, onlineRepositoryCheckOperation.exception);

						// Drops the failed child right away; FinalizeOperation would clear it as
						// well.
						_onlineRepositoryCheckOperation = null;
					}
					else if (onlineRepositoryCheckOperation.result != null)
					{
						switch (onlineRepositoryCheckOperation.result.remoteBundleState)
						{
							case RemoteBundleState.Available:
								_bundleCheckResult = new BundleCheckResult(BundleState.AvailableOnline, onlineRepositoryCheckOperation.result.remoteBundleSize);
								break;
							case RemoteBundleState.NotAvailable:
								// В случае NIDF:
								// AbandonBundleController::CheckAllBundlesAvailability(...)
								// AssetBundleChecker::IsBundleAvailable()
								// AssetBundleChecker::CheckBundleMetadataFilePresence()
								// AssetBundleInfo::CheckAvailability()
								// Формирует код AssetBundleInfo:: AVAIL_DOWNLOAD_URL_UNREACHABLE
								// А при коде AVAIL_NONEXISTENT_BUNDLE абстайм не вылезает.
								// Поэтому возвращаем BundleState.Absent, хотя правильнее бы возвращать BundleState.AvailableOnline.
								_bundleCheckResult = new BundleCheckResult(BundleState.Absent, onlineRepositoryCheckOperation.result.remoteBundleSize);
								break;
							case RemoteBundleState.NoConnection:
								// Without a connection the result is Unknown and carries no size.
								_bundleCheckResult = new BundleCheckResult(BundleState.Unknown);
								break;
							default:
								Helper.RaiseException(ref _exception, new NotSupportedException("IOnlineRepository.Check.result.remoteBundleState=" + onlineRepositoryCheckOperation.result.remoteBundleState));
								break;
						}
					}
					else
					{
						Helper.RaiseException(ref _exception, new NotSupportedException("IOnlineRepository.Check both result and exception is null"));
					}
				}
			}
			catch (Exception exception)
			{
				// Exceptions from reading the child, or from the null check, are recorded through
				// Helper.RaiseException rather than rethrown.
				Helper.RaiseException(ref _exception, exception);
			}
			finally
			{
				this.FinalizeOperation();
			}
		}

		/// <summary>
		/// The _isFinished guard lets the constructor and both callbacks call this without a double
		/// notification. Both child references are cleared, while the result and exception stay
		/// readable.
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
				_onlineRepository = null;
				_localRepository = null;
				_streamingAssetsRepository = null;
				_unityCache = null;

				_streamingAssetsRepositoryCheckCompressedOperation = null;
				_onlineRepositoryCheckOperation = null;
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
					// Subscribers receive this operation so they can read its result. The
					// reference is then cleared, and anything thrown while invoking it is
					// discarded by the empty catch, so it never reaches _exception.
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

		private IOnlineRepository _onlineRepository;
		private ILocalRepository _localRepository;
		private IStreamingAssetsRepository _streamingAssetsRepository;
		private IUnityCache _unityCache;
		/// <summary>
		/// May be null; FinalizeOperation then skips the notification.
		/// </summary>
		private Action<IAsyncFunc<IBundleCheckResult>> _onFinished;

		// Дочерние операции
		private IAsyncFunc<ILocalCheckResult> _streamingAssetsRepositoryCheckCompressedOperation;
		/// <summary>
		/// Set only after the streaming-assets compressed check has reported Absent.
		/// </summary>
		private IAsyncFunc<IRemoteCheckResult> _onlineRepositoryCheckOperation;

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
