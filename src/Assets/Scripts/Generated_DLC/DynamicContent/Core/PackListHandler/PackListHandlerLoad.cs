/*
 * Loads one shared pack per URL and finishes when every URL has either failed or finished loading.
 * All work starts in the constructor: each URL's handler comes from the factory, and only handlers
 * in Ready, LoadInProgress or Loaded start a load that reports to OnSharedPackLoadFinish, while
 * other states record an exception at once. _assetBundlesLeft counts URLs still outstanding, and
 * TestEnd finalizes when it reaches zero. FinalizeOperation marks the operation finished, drops
 * its references and calls onFinish once. Only the last recorded exception is kept, and packs that
 * did load remain in result even when exception is set.
 */
namespace DynamicContent.PackListHandlerImpl
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using Zenmetor.AsyncOperations;
	using Zenmetor.AssetBundles;
	using UnityEngine;


	public sealed class PackListHandlerLoad : IAsyncOperation, IAsyncFunc<IProgress, IList<IPack>>
	{


		private IList<string> _urls;
		private Func<string, ISharedPackHandler> _sharedPackHandlerFactory;
		private Action<IAsyncFunc<IProgress, IList<IPack>>> _onFinish;
		/// <summary>
		/// Starts at the URL count and drops by one per URL, on failure or on load callback; e.g.
		/// three URLs with one Absent leave two, and two load callbacks bring it to zero and
		/// finalize.
		/// </summary>
		private int _assetBundlesLeft;
		private IList<ISharedPackLoad> _loadOperations;
		private IProgress _progress;
		/// <summary>
		/// Cancel only forwards to child loads; the cancellation exception itself is set in TestEnd
		/// once every child has reported back.
		/// </summary>
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		private IList<IPack> _packListResult;


		public PackListHandlerLoad(
			IList<string> urls, // [NotNull]
			Func<string, ISharedPackHandler> sharedPackHandlerFactory, // [NotNull]
			Action<IAsyncFunc<IProgress, IList<IPack>>> onFinish)
		{
			if (urls == null) { throw new ArgumentNullException("URL"); }
			if (sharedPackHandlerFactory == null) { throw new ArgumentNullException("SharedPackHandlerFactory"); }
			_urls = urls;
			_sharedPackHandlerFactory = sharedPackHandlerFactory;
			_onFinish = onFinish;
			// Because the work runs here, onFinish can be called before the constructor returns,
			// e.g. for an empty URL list or when no handler is in a loadable state.
			OnConstructorFinish();
		}//ctor()



		void IAsyncOperation.Cancel()
		{
			// Ignored after finishing or on a second call; completion still arrives through the
			// children's callbacks.
			if (!_isFinished && !_isCancelled)
			{
				_isCancelled = true;

				if (_loadOperations != null)
				{
					foreach (ISharedPackLoad loadOperation in _loadOperations)
					{
						if (loadOperation != null)
						{
							loadOperation.Cancel();
						}
					}
				}
			}
		}//Cancel()



		/// <summary>
		/// Drives each child load's enumerator in turn and passes its steps up; if nothing was
		/// yielded in a pass it yields null so the loop still returns control each frame.
		/// </summary>
		IEnumerator IAsyncOperation.GetEnumerator()
		{
			while (!_isFinished)
			{
				bool wasYield = false;

				if (_loadOperations != null)
				{
					foreach (ISharedPackLoad loadOperation in _loadOperations)
					{
						if (loadOperation != null)
						{
							foreach (object step in loadOperation)
							{
								yield return step;
								wasYield = true;
							}
						}
					}
				}

				if (!wasYield)
				{
					yield return null;
				}
			}//while()

			yield break;
		}//GetEnumerator()



		bool IAsyncOperation.isFinished
		{
			get
			{
				return _isFinished;
			}
		}//isFinished {get}



		Exception IAsyncOperation.exception
		{
			get
			{
				return _exception;
			}
		}//exception {get}



		IProgress IAsyncFunc<IProgress, IList<IPack>>.progress
		{
			get
			{
				// Each read recomputes progress and caches it, and that cache is what GetProgress
				// falls back on once _loadOperations has been cleared.
				return _progress = GetProgress();
			}
		}//progress {get}



		IList<IPack> IAsyncFunc<IProgress, IList<IPack>>.result
		{
			get
			{
				return _packListResult;
			}
		}//result {get}



		/// <summary>
		/// Averages child progress, e.g. loads at 0.5 and 1.0 give 0.75. A child reporting null
		/// makes the nullable sum null, and then the cached value or 0 is used, as also happens
		/// with no children.
		/// </summary>
		private IProgress GetProgress()
		{
			if (_loadOperations != null)
			{
				int totalOperationsCount = _loadOperations.Count;
				float? progressAmmount = 0.0f;

				foreach (ISharedPackLoad loadOperation in _loadOperations)
				{
					progressAmmount = progressAmmount + loadOperation.progress.progress;
				}

				if (totalOperationsCount > 0 && progressAmmount != null)
				{
					return new Progress(progressAmmount.Value / totalOperationsCount);
				}
			}
			if (_progress != null) { return _progress; }
			return new Progress(0.0f);
		}//GetProgress()



		private void OnConstructorFinish()
		{
			// Stays true only if no URL started a load; then no callback will ever finalize, so
			// the finally block does it.
			bool noAsyncOperationsNeeded = true;
			try
			{
				_loadOperations = new List<ISharedPackLoad>();

				_assetBundlesLeft = _urls.Count;
				// The list is still empty here, so this yields a zero progress.
				_progress = GetProgress();
				_packListResult = new List<IPack>();

				foreach (string url in _urls)
				{
					try
					{
						ISharedPackHandler sharedPackHandler = _sharedPackHandlerFactory(url);

						if (sharedPackHandler == null) { throw new NullReferenceException("ISharedPackHandler from factory is null"); }

						switch (sharedPackHandler.currentState)
						{
							case SharedPackState.Unknown:
							case SharedPackState.Absent:
							case SharedPackState.CheckInProgress:
							case SharedPackState.AvailableOnline:
							case SharedPackState.DownloadInProgress:
							case SharedPackState.Compressed:
							case SharedPackState.DecompressionInProgress:
								// Every state before Ready counts as a failure for this URL
								// without starting anything.
								string exceptionMessage = "State is " + sharedPackHandler.currentState + " for url " + url;
								// Absent gets NotUploadedDLCException and the rest a plain
								// Exception; each failure overwrites any earlier one.
								_exception = sharedPackHandler.currentState == SharedPackState.Absent ? new NotUploadedDLCException(exceptionMessage) : new Exception(exceptionMessage);
								_assetBundlesLeft -= 1;
								// If this was the last outstanding URL, TestEnd finalizes in the
								// middle of the loop, which nulls _loadOperations.
								TestEnd();
								break;
							case SharedPackState.Ready:
							case SharedPackState.LoadInProgress:
							case SharedPackState.Loaded:

								ISharedPackLoad loadOp = sharedPackHandler.Load(OnSharedPackLoadFinish);
								if (loadOp == null) { throw new NullReferenceException("ISharedPack.Load is null"); }
								// A load that called back synchronously may already have added
								// itself, and finalization may already have nulled the list, hence
								// both checks.
								if (_loadOperations != null && !_loadOperations.Contains(loadOp))
								{
									_loadOperations.Add(loadOp);
								}

								// Set only after Load returned a non-null operation.
								noAsyncOperationsNeeded = false;

								break;
							default:
								throw new NotSupportedException("ISharedPackHandler.currentState=" + sharedPackHandler.currentState);
						}
					}
					catch (Exception e)
					{
						// Factory errors, a null handler, a null load or an unsupported state each
						// count as one finished URL.
						_exception = e;
						_assetBundlesLeft -= 1;
						TestEnd();
					}
				}//foreach url

			}//try
			catch (Exception e)
			{
				_exception = e;
			}
			finally
			{
				// FinalizeOperation's own guard makes this harmless when TestEnd already
				// finalized.
				if (noAsyncOperationsNeeded) { FinalizeOperation(); }
			}
		}//OnConstructorFinish()



		private void OnSharedPackLoadFinish(ISharedPackLoad sharedPackLoadOperation)
		{
			// Callback for each child load: it records the pack or the error, and the finally
			// block always counts the URL down.
			try
			{
				if (sharedPackLoadOperation == null) { throw new NullReferenceException("ISharedPackHandler.Load passed to callback is null"); }

				// Registers loads that call back before Load has returned, so their progress is
				// averaged too.
				if (_loadOperations != null && !_loadOperations.Contains(sharedPackLoadOperation))
				{
					_loadOperations.Add(sharedPackLoadOperation);
				}

				if (sharedPackLoadOperation.exception == null)
				{
					if (sharedPackLoadOperation.result != null)
					{
						_packListResult.Add(sharedPackLoadOperation.result);
					}
					else
					{
						_exception = new NotSupportedException("ISharedPackHandler.Load both result and exception is null");
					}
				}
				else
				{
					_exception = sharedPackLoadOperation.exception;
				}
			}//try
			catch (Exception e)
			{
				_exception = e;
			}
			finally
			{
				_assetBundlesLeft -= 1;
				TestEnd();
			}
		}//OnSharedPackLoadFinish()



		private void TestEnd()
		{
			if (_assetBundlesLeft == 0)
			{
				try
				{
					// Computed before FinalizeOperation clears _loadOperations, so the cached
					// progress reflects the children's final values.
					_progress = GetProgress();

					// Cancellation replaces whatever exception was recorded before.
					if (_isCancelled)
					{
						_exception = new AsyncOperationCancelledException();
					}
				}//try
				catch (Exception e)
				{
					_exception = e;
				}
				finally
				{
					FinalizeOperation();
				}
			}
		}//TestEnd()



		private void FinalizeOperation()
		{
			// Guard so references are dropped and onFinish runs only once, whichever path calls
			// this first.
			if (!_isFinished)
			{
				try
				{
					_isFinished = true;
					_urls = null;
					_sharedPackHandlerFactory = null;
					_loadOperations = null;
				}
				catch (Exception e)
				{
					_exception = e;
				}

				try
				{
					if (_onFinish != null)
					{
						try
						{
							// Exceptions from the callback are swallowed, and the callback is
							// cleared afterward.
							_onFinish(this);
						}
						catch (Exception)
						{
							//NOOP
						}
						_onFinish = null;
					}
				}
				catch (Exception)
				{
					//NOOP
				}
			}
		}//FinalizeOperation()



		private sealed class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				LoggerSingleton<Logger>.SetLoggerName("App.DLC.PackListHandler.Download");
			}
		}//Logger class



		/// <summary>
		/// Immutable snapshot of a single progress value.
		/// </summary>
		private sealed class Progress : IProgress
		{
			private float _progress;



			public Progress(float progress)
			{
				_progress = progress;
			}//ctor()



			float? IProgress.progress
			{
				get
				{
					return _progress;
				}
			}//progress {get}
		}//Progress class



	}//PackListHandlerLoad class
}//DynamicContent.PackListHandlerImpl namespace
