/*
 * Two asynchronous operations work out the state and total size of an asset bundle pack from its
 * index bundle. PackHandlerCheckPackOnline is a chain of callbacks. The index bundle's online
 * check, download and decompress each start the next step from their completion callback. A
 * PackHandlerLoadIndexBundle then loads the index, and one online check starts per listed bundle.
 * A countdown of outstanding checks triggers a final merge of their states and sizes.
 * PackHandlerCheckPackReady loads the index only when the index bundle is already ready, then asks
 * each bundle synchronously. Both report through exception and result, and finish through
 * FinalizeOperation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
	#region PackHandlerCheckPackOnline

    /// <summary>
    /// Each child-operation field is non-null only while its step is pending, because every step's
    /// callback clears its own field. Cancel and GetEnumerator rely on this so they only touch live
    /// children.
    /// </summary>
    public sealed class PackHandlerCheckPackOnline : IAsyncOperation, IAsyncFunc<IPackCheckResult>
	{
		private string _packName;
		private Func<string, IBundleHandler> _bundleHandlerFactory;
		private Action<IAsyncFunc<IPackCheckResult>> _onFinished;
		private IBundleHandler _indexBundleHandler;
		/// <summary>
		/// Counts bundle checks still outstanding. It starts at the index's bundle count and drops
		/// once per check that failed to start and once per completion callback. Whichever place
		/// brings it to zero ends the operation.
		/// </summary>
		private int _assetBundlesLeft;
		private IAsyncFunc<IBundleCheckResult> _checkIndexBundleOperation;
		private IAsyncFunc<IDownloadProgress, IBundleCheckResult> _downloadIndexBundleOperation;
		private IAsyncAction<IProgress> _decompressIndexBundleOperation;
		private IAsyncFunc<IProgress, Index> _loadIndexOperation;
		/// <summary>
		/// Holds the started per-bundle checks, listed once each. The final merge reads their
		/// results in this order.
		/// </summary>
		private IList<IAsyncFunc<IBundleCheckResult>> _checkBundleOperations;
		/// <summary>
		/// Collects per-bundle failures so that they can be reported together through
		/// Helper.AggregateException.
		/// </summary>
		private IList<Exception> _innerExceptions;
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		private IPackCheckResult _packCheckResult;

		/// <summary>
		/// The index check starts right away. So by the time the constructor returns, either the
		/// chain is running or the operation has already finished and onFinished has been called.
		/// </summary>
		public PackHandlerCheckPackOnline(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IPackCheckResult>> onFinished)
		{
			// Null arguments throw before any state is set. A null onFinished is accepted, and
			// FinalizeOperation then has no one to notify.
			if(packName == null)
				throw new ArgumentNullException("Asset bundle pack name is null");

			if(bundleHandlerFactory == null)
				throw new ArgumentNullException("IBundleHandler factory is null");

			this._packName = packName;
			this._bundleHandlerFactory = bundleHandlerFactory;
			this._onFinished = onFinished;

			OnConstructorFinished();
		}

		/// <summary>
		/// Cancel only sets the flag and forwards cancellation to whichever children are live. The
		/// operation finishes later, when a pending callback sees _isCancelled and records
		/// AsyncOperationCancelledException.
		/// </summary>
		void IAsyncOperation.Cancel()
		{
			// Cancelling a finished or already cancelled operation does nothing.
			if(!_isFinished && !_isCancelled)
			{
				_isCancelled = true;

				// Trigger cancel for any child operations

				if(_checkIndexBundleOperation != null)
					_checkIndexBundleOperation.Cancel();

				if(_downloadIndexBundleOperation != null)
					_downloadIndexBundleOperation.Cancel();

				if(_decompressIndexBundleOperation != null)
					_decompressIndexBundleOperation.Cancel();

				if(_loadIndexOperation != null)
					_loadIndexOperation.Cancel();

				if(_checkBundleOperations != null)
				{
					foreach(IAsyncFunc<IBundleCheckResult> asyncOperation in _checkBundleOperations)
					{
						if(asyncOperation != null)
							asyncOperation.Cancel();
					}
				}
			}
		}

        /// <summary>
        /// Each pass steps every live child in chain order and forwards their yields to whoever
        /// drives this enumerator. The loop repeats until FinalizeOperation sets _isFinished.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
		{			
			while(!_isFinished)
			{
				// Records whether any child yielded in this pass. If none did, a null is yielded
				// so that a pass with no live children still hands control back.
				bool wasYield = false;

                //
                // Process Asset Bundle Operations
                //

				// The index check result is started straight away so we can just step through them and don't need a loop

                foreach (object _step in Helper.GetTestableEnumerable(_checkIndexBundleOperation))
                {
                    yield return _step;
					wasYield = true;
                }

				foreach (object _step in Helper.GetTestableEnumerable (_downloadIndexBundleOperation))
				{
					yield return _step;
					wasYield = true;
				}

				foreach (object _step in Helper.GetTestableEnumerable (_decompressIndexBundleOperation))
				{
					yield return _step;
					wasYield = true;
				}

				foreach (object _step in Helper.GetTestableEnumerable (_loadIndexOperation))
				{
					yield return _step;
					wasYield = true;
				}

				// The per-bundle checks are stepped one after another, in list order, inside a
				// single pass.
				if(_checkBundleOperations != null)
				{
					foreach(IAsyncFunc<IBundleCheckResult> _checkBundleOperation in _checkBundleOperations)
					{
						if(_checkBundleOperation != null)
						{
							foreach(object _step in Helper.GetTestableEnumerable(_checkBundleOperation))
							{
								yield return _step;
								wasYield = true;
							}
						}
					}
				}

				if(!wasYield)
					yield return null;// Yield to prevent infinite loop
			}
		}

        bool IAsyncOperation.isFinished
        {
            get
            {
                return _isFinished;
			}
		}

        Exception IAsyncOperation.exception
        {
            get
            {
                return _exception;
            }
		}

        IPackCheckResult IAsyncFunc<IPackCheckResult>.result
        {
            get
            {
                return _packCheckResult;
			}
		}

        /// <summary>
        /// The pack name is null once FinalizeOperation has cleared it.
        /// </summary>
        public override string ToString()
        {
            return (this as IAsyncFunc<IPackCheckResult>).DumpToString(new Dictionary<string, object>{{"packName", _packName}});
		}

		#region Private

        private void OnConstructorFinished()
        {
            // Starts true so that any exception, including a null from the factory or from
            // CheckOnline, finalizes the operation. It is cleared only once the index check is
            // running and its callback owns the next step.
            bool doCleanup = true;

            try
            {
				_indexBundleHandler = _bundleHandlerFactory(_packName); 
	
				if(_indexBundleHandler == null)// Double check that the index bundle handler hasn't failed to make the handler object
					throw new NullReferenceException("IBundleHandler from factory is null");
	
				_checkIndexBundleOperation = _indexBundleHandler.CheckOnline(OnIndexBundleHandlerCheckOnlineFinished);
	
				if(_checkIndexBundleOperation == null)// Double check that the index bundle handler hasn't failed to return an operation from CheckOnline
					throw new NullReferenceException("IBundleHandler.CheckOnline is null");

				doCleanup = false;
            }
            catch(Exception _exception)
            {
				// The catch variable shadows the field, hence this._exception as the target.
				Helper.RaiseException(ref this._exception, _exception);
            }
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

        /// <summary>
        /// Unknown and Absent end the operation with that pack state and no size. AvailableOnline,
        /// Compressed and Ready move on to downloading the index bundle.
        /// </summary>
        private void OnIndexBundleHandlerCheckOnlineFinished(IAsyncFunc<IBundleCheckResult> checkIndexBundleOperation)
        {
			bool doCleanup = true;

            try
            {
				if(checkIndexBundleOperation == null)
					throw new NullReferenceException("IBundleHandler.CheckOnline passed to callback handler is null");

				// A cancelled operation ignores the child's outcome and finishes with a
				// cancellation exception.
				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if(checkIndexBundleOperation.exception == null)
					{
						if(checkIndexBundleOperation.result != null)
						{
							switch(checkIndexBundleOperation.result.bundleState)
							{
							case BundleState.Unknown:
								_packCheckResult = new PackCheckResult(PackState.Unknown, null);
								break;
	
							case BundleState.Absent:
								_packCheckResult = new PackCheckResult(PackState.Absent, null);
								break;

							case BundleState.AvailableOnline:
							case BundleState.Compressed:
							case BundleState.Ready:

								// The file doesn't have to be inside the playdir
								// However things in this state can be downloaded

								_downloadIndexBundleOperation = _indexBundleHandler.Download(OnIndexBundleHandlerDownloadFinished);

								if(_downloadIndexBundleOperation == null)
									throw new NullReferenceException("IBundleHandler.Download is null");

								// This is the only case that keeps the operation alive. The
								// Download callback now owns finishing it.
								doCleanup = false;

								break;

							default:
								Helper.RaiseException(ref _exception, new System.NotSupportedException("checkIndexBundleOperation.result=" + checkIndexBundleOperation.result));
								break;
							}
						}
						else
						{
							Helper.RaiseException(ref _exception, new System.NotSupportedException("IBundleHandler.CheckOnline both result and exception is null"));
						}
					}
		
					// Runs after either branch. When the child's exception was null, the branch
					// above has already decided the outcome.
					Helper.RaiseException(ref _exception, checkIndexBundleOperation.exception);
				}

				// The check is done, so its field is cleared to keep Cancel and GetEnumerator away
				// from it.
				_checkIndexBundleOperation = null;
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

		/// <summary>
		/// Mirrors the index check handler for the download result. The same three states move on
		/// to decompressing the index bundle, while Unknown and Absent finish with that state.
		/// </summary>
		private void OnIndexBundleHandlerDownloadFinished(IAsyncFunc<IDownloadProgress, IBundleCheckResult> downloadIndexBundleOperation)
		{
			bool doCleanup = true;

			try
			{
				if(downloadIndexBundleOperation == null)
					throw new NullReferenceException("IBundleHandler.Download passed to callback handler is null");

				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if(downloadIndexBundleOperation.exception == null)
					{
						if(downloadIndexBundleOperation.result != null)
						{
							switch(downloadIndexBundleOperation.result.bundleState)
							{
							case BundleState.Unknown:
								_packCheckResult = new PackCheckResult(PackState.Unknown, null);
								break;
								
							case BundleState.Absent:
								_packCheckResult = new PackCheckResult(PackState.Absent, null);
								break;
								
							case BundleState.AvailableOnline:
							case BundleState.Compressed:
							case BundleState.Ready:
								
								// The file doesn't have to be inside the playdir
								// However things in this state can be downloaded
								
								_decompressIndexBundleOperation = _indexBundleHandler.Decompress(OnIndexBundleHandlerDecompressFinished);
								
								if(_decompressIndexBundleOperation == null)
									throw new NullReferenceException("IBundleHandler.Decompress is null");
								
								doCleanup = false;

								break;
								
							default:
								Helper.RaiseException(ref _exception, new System.NotSupportedException("downloadIndexBundleOperation.result.bundleState=" + downloadIndexBundleOperation.result.bundleState));
								break;
							}
						}
						else
						{
							Helper.RaiseException(ref _exception, new System.NotSupportedException("IBundleHandler.Download both result and exception is null"));
						}
					}
					
					Helper.RaiseException(ref _exception, downloadIndexBundleOperation.exception);
				}

				_downloadIndexBundleOperation = null;
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

        /// <summary>
        /// Decompression gives no result, so its exception alone decides whether loading the index
        /// starts.
        /// </summary>
        private void OnIndexBundleHandlerDecompressFinished(IAsyncAction<IProgress> decompressIndexBundleOperation)
		{
			bool doCleanup = true;

			try
			{
				if(decompressIndexBundleOperation == null)
					throw new NullReferenceException("IBundleHandler.Decompress passed to callback handler is null");

				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if(decompressIndexBundleOperation.exception == null)
					{
						// Stored in _loadIndexOperation so that Cancel and GetEnumerator reach the
						// load until its callback clears the field.
						_loadIndexOperation = new PackHandlerLoadIndexBundle(_packName, _bundleHandlerFactory, OnPackHandlerLoadIndexBundleFinished);
						doCleanup = false;
					}

					Helper.RaiseException(ref _exception, decompressIndexBundleOperation.exception);
				}

				_decompressIndexBundleOperation = null;
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

        /// <summary>
        /// Starts one online check per bundle listed in the index, and keeps the operation alive
        /// while at least one check has started. An empty list finishes at once as Ready with size
        /// 0.
        /// </summary>
        private void OnPackHandlerLoadIndexBundleFinished(IAsyncFunc<IProgress, Index> loadIndexOperation)
        {
			bool doCleanup = true;

            try
            {
				if(loadIndexOperation == null)
					throw new NullReferenceException("PackHandlerLoadIndexBundle passed to callback handler is null");

				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if(loadIndexOperation.exception == null)
					{
						if(loadIndexOperation.result != null)
						{
							Index index = loadIndexOperation.result;

                            if (index.m_assetBundles == null)
                                throw new NullReferenceException("Index.AssetBundles[] is null");
							
							// The countdown and both lists are set up before any check starts,
							// since a check's callback decrements the countdown and adds to the
							// lists.
							_assetBundlesLeft = index.m_assetBundles.Count;
							_checkBundleOperations = new List<IAsyncFunc<IBundleCheckResult>>(_assetBundlesLeft);
							_innerExceptions = new List<Exception>(_assetBundlesLeft);

							if(_assetBundlesLeft > 0)
							{
								for(int i = 0; i < index.m_assetBundles.Count; i++)
								{
									// A failure for one bundle is recorded and counted off instead
									// of aborting the loop, so the remaining bundles still get
									// checked.
									try
									{
										Index.AssetBundle bundle = index.m_assetBundles[i];

										if(bundle == null)
											throw new NullReferenceException("Index.AssetBundle is null");

										if(bundle.m_urls == null)
											throw new NullReferenceException("Index.AssetBundle.m_urls is null");

										if(bundle.m_urls.Length < 1)
											throw new System.NotSupportedException("Index.AssetBundle.m_urls.Length < 1");

                                        // The name comes from the first URL. Leading dots and
                                        // slashes are trimmed, then the directory and extension
                                        // are dropped. For example, "./bundles/maps.unity3d"
                                        // becomes "bundles/maps.unity3d" and then "maps".
                                        string name = Path.GetFileNameWithoutExtension(bundle.m_urls[0].TrimStart(new char[]{'.', '/'}));

										IBundleHandler handler = _bundleHandlerFactory(name);
		
										if(handler == null)// Double check that the bundle handler hasn't failed to make the handler object
											throw new NullReferenceException("IBundleHandler from factory is null");
		
										IAsyncFunc<IBundleCheckResult> checkBundleOperation = handler.CheckOnline(OnAssetBundleHandlerCheckOnlineFinished);
		
										if(checkBundleOperation == null)// Double check that the bundle handler hasn't failed to return an operation from CheckOnline
											throw new NullReferenceException("IBundleHandler.CheckOnline is null");
		
										// Contains prevents listing an operation twice, because
										// the completion callback also adds the operation it
										// receives.
										if(_checkBundleOperations != null && !_checkBundleOperations.Contains(checkBundleOperation))
											_checkBundleOperations.Add(checkBundleOperation);

										// At least one check is running, so its callback and the
										// countdown now own finishing the operation.
										doCleanup = false;

									}
									catch(Exception _exception)
									{
										// A bundle that failed to start never calls back, so it is
										// counted off here. If that empties the countdown, this
										// handler finishes the operation. For example, three
										// bundles that all fail take the count 3, 2, 1, 0.
										_assetBundlesLeft--;

										if(_assetBundlesLeft == 0)
											doCleanup = true;

										_innerExceptions.Add(_exception);
									}
								}
		
								// The gathered start failures become the operation's exception
								// when nothing is left to call back.
								if(doCleanup)
									Helper.AggregateException(ref this._exception, _innerExceptions);
							}
							else
							{
								// An index with no bundles counts as a ready pack of size 0.
								_packCheckResult = new PackCheckResult(PackState.Ready, 0);
							}
						}
						else
						{
							Helper.RaiseException(ref _exception, new System.NotSupportedException("PackHandlerLoadIndexBundle both result and exception is null"));
						}
					}
		
					Helper.RaiseException(ref _exception, loadIndexOperation.exception);
				}

				_loadIndexOperation = null;
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

		/// <summary>
		/// Runs once per started bundle check. The call that brings the countdown to zero runs the
		/// final merge.
		/// </summary>
		private void OnAssetBundleHandlerCheckOnlineFinished(IAsyncFunc<IBundleCheckResult> checkBundleOperation)
        {
            try
            {
				try
				{
	                if (checkBundleOperation == null)
	                    throw new System.NullReferenceException("IBundleHandler.CheckOnline passed to callback is null");

	                // Adding here as well covers a callback that arrives before the loading loop
	                // has added the operation. The Contains checks keep each operation listed
	                // once.
	                if (!_checkBundleOperations.Contains(checkBundleOperation))
	                    _checkBundleOperations.Add(checkBundleOperation);
				}
				catch(Exception _exception)
				{
					_innerExceptions.Add(_exception);
				}

                // The decrement happens even if recording failed, so every callback still counts
                // toward completion.
                _assetBundlesLeft--;
                if(_assetBundlesLeft == 0)
					OnEveryAssetBundleHandlerCheckOnlineFinished();
            }
            catch(Exception)
            {
            }
        }

		/// <summary>
		/// Validates every bundle check, then folds their states into one pack state and sums their
		/// sizes. An earlier start failure, a child exception or a missing result produces an
		/// aggregated exception instead.
		/// </summary>
		private void OnEveryAssetBundleHandlerCheckOnlineFinished()
        {
            try
            {
				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
	                // Success is possible only if every bundle check started.
	                bool doSuccess = (_innerExceptions.Count == 0);

					for(int i = 0; i < _checkBundleOperations.Count; i++)
					{
						if(_checkBundleOperations[i] != null)
						{
							if(_checkBundleOperations[i].exception == null)
							{
								if(_checkBundleOperations[i].result != null)
								{
								}
								else
								{
									doSuccess = false;
									_innerExceptions.Add(new System.NotSupportedException("IBundleHandler.CheckOnline both result and exception is null"));
								}
							}
							else
							{
								doSuccess = false;
								_innerExceptions.Add(_checkBundleOperations[i].exception);
							}
						}
						else
						{
							doSuccess = false;
							_innerExceptions.Add(new System.NullReferenceException ("this._checkBundleOperations[" + i + "] is null"));
						}
					}
	
					if(doSuccess)
					{
						// The pack state only moves down the ranking Ready, Compressed,
						// AvailableOnline, Absent, and Unknown sticks once reached. For example,
						// bundles in states Ready, Compressed, Absent give Compressed and then
						// Absent, and a later AvailableOnline leaves it Absent.
						PackState packState = PackState.Ready;
						long? packSize = 0;
	
						foreach(IAsyncFunc<IBundleCheckResult> checkBundleOperation in _checkBundleOperations)
						{
							switch(checkBundleOperation.result.bundleState)
							{
							case BundleState.Unknown:
								packState = PackState.Unknown;
								break;
								
							case BundleState.Absent:
								if(packState == PackState.Ready || packState == PackState.Compressed || packState == PackState.AvailableOnline)
									packState = PackState.Absent;
								break;

							case BundleState.AvailableOnline:
								if(packState == PackState.Ready || packState == PackState.Compressed)
									packState = PackState.AvailableOnline;
								break;

							case BundleState.Compressed:
								if(packState == PackState.Ready)
									packState = PackState.Compressed;
								break;
								
							case BundleState.Ready:
								break;
								
							default:
								Helper.RaiseException(ref _exception, new System.NotSupportedException("checkBundleOperation.result.bundleState=" + checkBundleOperation.result.bundleState));
								break;
							}
							
							// Sizes are summed over every bundle, whatever its state.
							packSize = packSize + checkBundleOperation.result.bundleSize;
						}

						// A bundle state outside the handled cases has set _exception in the loop,
						// which suppresses the result here.
						if(_exception == null)
							_packCheckResult = new PackCheckResult(packState, packSize);
					}
					else
					{
						Helper.AggregateException(ref _exception, _innerExceptions);
					}
				}
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				// The merge is the last step, so the operation finishes whatever happened above.
				FinalizeOperation();
			}
		}

		/// <summary>
		/// Marks the operation finished, drops its references to the factory, handlers and
		/// children, then notifies onFinished with this operation. The body runs only on the first
		/// call.
		/// </summary>
		private void FinalizeOperation()
        {
			if(!_isFinished)
			{
				try
				{
                    // Set first so that GetEnumerator's loop ends and any repeated call, such as
                    // one from a subscriber, returns at once.
                    _isFinished = true;

					_packName = null;
					_bundleHandlerFactory = null;
					_indexBundleHandler = null;
					_checkIndexBundleOperation = null;
					_downloadIndexBundleOperation = null;
					_decompressIndexBundleOperation = null;
					_loadIndexOperation = null;
					_checkBundleOperations = null;
					_innerExceptions = null;
				}
				catch(Exception _exception)
				{
					Helper.RaiseException(ref this._exception, _exception);
				}

				try
				{
					if(_onFinished != null)
					{
						Helper.IterateOverInvocationList(_onFinished, this);
						// Cleared after notifying so the subscribers cannot be called a second
						// time.
						_onFinished = null;
					}
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// Per-class logger singleton registered under a fixed name.
		/// </summary>
		private sealed class Logger : LoggerSingleton<PackHandlerCheckPackOnline.Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.AssetBundles.Handlers.PackHandler.CheckOnline");
			}
		}

		#endregion // Private
	}
	#endregion // PackHandlerCheckPackOnline

	#region PackHandlerCheckPackReady

	/// <summary>
	/// Checks a pack without downloading. The index bundle and then each listed bundle are asked
	/// CheckReady synchronously, and only loading the index is asynchronous.
	/// </summary>
	public sealed class PackHandlerCheckPackReady : IAsyncOperation, IAsyncFunc<IPackCheckResult>
	{
		private string _packName;
		private Func<string, IBundleHandler> _bundleHandlerFactory;
		private Action<IAsyncFunc<IPackCheckResult>> _onFinished;
		private IAsyncFunc<IProgress, Index> _loadIndexOperation;
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		private IPackCheckResult _packCheckResult;

		public PackHandlerCheckPackReady(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IPackCheckResult>> onFinished)
		{
			if(packName == null)
				throw new ArgumentNullException("Asset bundle pack name is null");
			
			if(bundleHandlerFactory == null)
				throw new ArgumentNullException("IBundleHandler factory is null");

			this._packName = packName;
			this._bundleHandlerFactory = bundleHandlerFactory;
			this._onFinished = onFinished;

			OnConstructorFinished();
		}
		
		void IAsyncOperation.Cancel()
		{
			// Only the index load can be pending, so it is the one child that needs cancelling.
			if(!_isFinished && !_isCancelled)
			{
				_isCancelled = true;

				// Trigger cancel for any child operations

				if(_loadIndexOperation != null)
					_loadIndexOperation.Cancel();
			}
		}
		
        /// <summary>
        /// Only the index load can be pending, so each pass forwards its steps or yields null.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
		{			
			while(!_isFinished)
			{
				bool wasYield = false;

                // Child Asset Bundle Operation Step

                foreach (object _step in Helper.GetTestableEnumerable(_loadIndexOperation))
                {
                    yield return _step;
					wasYield = true;
                }

				if(!wasYield)
					yield return null;// Yield to prevent infinite loop
			}
		}
		
        bool IAsyncOperation.isFinished
        {
            get
            {
                return _isFinished;
			}
		}
		
        Exception IAsyncOperation.exception
        {
            get
            {
                return _exception;
            }
		}
		
        IPackCheckResult IAsyncFunc<IPackCheckResult>.result
        {
            get
            {
                return _packCheckResult;
			}
		}

        public override string ToString()
        {
            return (this as IAsyncFunc<IPackCheckResult>).DumpToString(new Dictionary<string, object>{{"packName", _packName}});
		}
		
		#region Private

        /// <summary>
        /// If the index bundle is not Ready, the pack is reported Unknown with no size. The
        /// operation then finishes at once, inside the constructor.
        /// </summary>
        private void OnConstructorFinished()
        {
            bool doCleanup = true;

            try
            {
				IBundleHandler indexHandler = _bundleHandlerFactory(_packName); 
				
				if(indexHandler == null)
					throw new NullReferenceException("IBundleHandler from factory is null");

				IBundleCheckResult checkIndexResult = indexHandler.CheckReady();
				
				// A null check result is turned into an exception, which finalizes the operation
				// through the catch below.
				if(checkIndexResult == null)
					throw new System.NotSupportedException("IBundleHandler.CheckReady both result and exception is null");

				if(checkIndexResult.bundleState == BundleState.Ready)
				{
					_loadIndexOperation = new PackHandlerLoadIndexBundle(_packName, _bundleHandlerFactory, OnPackHandlerLoadIndexBundleFinished);
					doCleanup = false;
				}
				else
				{
					_packCheckResult = new PackCheckResult(PackState.Unknown, null);
				}
            }
            catch(Exception _exception)
            {
				Helper.RaiseException(ref this._exception, _exception);
            }
			finally
			{
				if(doCleanup)
					FinalizeOperation();
			}
		}

        /// <summary>
        /// Sums the sizes of Ready bundles. The first bundle in any other state stops the scan and
        /// makes the pack Unknown with a null size. For example, sizes 10 and 20 followed by a
        /// Compressed bundle give Unknown and null, not 30.
        /// </summary>
        private void OnPackHandlerLoadIndexBundleFinished(IAsyncFunc<IProgress, Index> loadIndexOperation)
        {
            try
            {
				if(loadIndexOperation == null)
					throw new NullReferenceException("PackHandlerLoadIndexBundle passed to callback handler is null");

				if(_isCancelled)
				{
					Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
				}
				else
				{
					if(loadIndexOperation.exception == null)
					{
						if(loadIndexOperation.result != null)
						{
							Index index = loadIndexOperation.result;

							if(index.m_assetBundles == null)
								throw new NullReferenceException("Index.AssetBundles[] is null");

							PackState packState = PackState.Ready;
							long? packSize = 0;

							foreach(Index.AssetBundle bundle in index.m_assetBundles)
							{
								if(bundle == null)
									throw new NullReferenceException("Asset bundle is null");

								// Uses the same name derivation as the online check. m_urls is not
								// checked first here, so a null or empty array throws, and the
								// catch records that as the operation's exception.
								string name = Path.GetFileNameWithoutExtension(bundle.m_urls[0].TrimStart(new char[]{'.', '/'}));

								IBundleHandler handler = _bundleHandlerFactory(name);

								if(handler == null)
									throw new NullReferenceException("IBundleHandler from factory is null");

								IBundleCheckResult checkResult = handler.CheckReady();

								if (checkResult != null)
								{
									if (checkResult.bundleState == BundleState.Ready)
									{
										if (packSize != null)
											packSize = packSize + checkResult.bundleSize;
									}
									else
									{
										packState = PackState.Unknown;
										packSize = null;
										break;
									}
								}
								else
								{
									throw new System.NotSupportedException("IBundleHandler from factory CheckReady both result and exception is null");
								}
							}

							_packCheckResult = new PackCheckResult(packState, packSize);
						}
						else
						{
							Helper.RaiseException(ref _exception, new System.NotSupportedException("PackHandlerLoadIndexBundle both result and exception is null"));
						}
					}
					
					Helper.RaiseException(ref _exception, loadIndexOperation.exception);
				}

				_loadIndexOperation = null;
			}
			catch(Exception _exception)
			{
				Helper.RaiseException(ref this._exception, _exception);
			}
			finally
			{
				// No step follows the index load, so this handler always finishes the operation.
				FinalizeOperation();
			}
		}

		/// <summary>
		/// Same single-run finish as in the online check, with fewer references to drop.
		/// </summary>
		private void FinalizeOperation()
        {
			if(!_isFinished)
			{
				try
				{
                    _isFinished = true;

					_packName = null;
					_bundleHandlerFactory = null;
					_loadIndexOperation = null;
				}
				catch(Exception _exception)
				{
					Helper.RaiseException(ref this._exception, _exception);
				}

				try
				{
					if(_onFinished != null)
					{
						Helper.IterateOverInvocationList(_onFinished, this);
						_onFinished = null;
					}
				}
				catch(Exception)
				{
				}
			}
		}

		private sealed class Logger : LoggerSingleton<PackHandlerCheckPackReady.Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.AssetBundles.Handlers.PackHandler.CheckReady");
			}
		}

		#endregion // Private
	}

	#endregion // PackHandlerCheckPackReady
}
