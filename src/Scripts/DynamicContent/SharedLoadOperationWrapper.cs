/*
 * Hands one loaded pack out to many callers. SharedLoadOperationWrapper starts one internal load
 * and, for each GetWrapper call, creates a CountingSharedLoadingWrapper, which it keeps in a list
 * until the load ends. On success the pack goes into a factory from _packRefCounterFactory, which
 * also receives the unload callback, and each waiting wrapper gets its own pack from it; later
 * callers get one at once. A failure, or a finish with neither result nor exception, is reported
 * as an exception to the owner and to every waiting wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using DynamicContent.SharedOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        /// <summary>
        /// One caller's view of the shared load. Its result and exception are set only through
        /// FinishOperation.
        /// </summary>
        internal class CountingSharedLoadingWrapper : IAsyncOperation, IAsyncFunc<IProgress, IPack>, ISharedPackLoad, ICountingSharedLoadingWrapper
        {
            private readonly IAsyncFunc<IProgress, IPack> _wrappedOperation;
            private Action<ISharedPackLoad> _onFinished;

            public CountingSharedLoadingWrapper(Func<Action<IAsyncFunc<IProgress, IPack>>, IAsyncFunc<IProgress, IPack>> wrappedOperationFactory, Action<ISharedPackLoad> onFinished)
            {
                // Subscribes to the internal operation with no callback, so completion reaches
                // this object only through FinishOperation; progress is still read from that
                // subscription.
                _wrappedOperation = wrappedOperationFactory(null);
                // A no-op default lets FinishOperation call _onFinished without checking for null.
                _onFinished = onFinished != null ? onFinished : (operation) => {};
            }

            public bool isFinished
            {
                get;
                private set;
            }

            /// <summary>
            /// Cancels only this subscription, then finishes at once with a cancellation exception
            /// and no pack.
            /// </summary>
            public void Cancel()
            {
                _wrappedOperation.Cancel();
                FinishOperation(null, new AsyncOperationCancelledException());
            }

            public IEnumerator GetEnumerator()
            {
                while(isFinished == false)
                {
                    yield return null;
                }
            }

            public System.Exception exception
            {
                get;
                private set;
            }

            public IProgress progress
            {
                get
                {
                    return _wrappedOperation.progress;
                }
            }

            public IPack result
            {
                get;
                private set;
            }

            /// <summary>
            /// The first call wins: it stores the outcome, raises the callback once and clears it.
            /// A later call that brings a pack, for example after Cancel, unloads that pack with
            /// Unload(true) so that a caller who stopped waiting does not hold it.
            /// </summary>
            public void FinishOperation(IPack result, Exception exception)
            {
                if (isFinished == false)
                {
                    this.result = result;
                    this.exception = exception;
                    isFinished = true;
                    _onFinished(this);
                    _onFinished = null;
                }
                else if (result != null)
                {
                    result.Unload(true);
                }
            }
        }

        public class SharedLoadOperationWrapper : ISharedLoadOperationWrapper
        {
            public SharedLoadOperationWrapper(Func<Action<ISharedLoadOperationInternal>, ISharedLoadOperationInternal> wrappedOperationFactory, Func<IPack, Action, IPackFactory> packRefCounterFactory, Func<Func<Action<IAsyncFunc<IProgress, IPack>>, IAsyncFunc<IProgress, IPack>>, Action<ISharedPackLoad>, ICountingSharedLoadingWrapper> countingSharedLoadingWrapperFactory, Action onPackUnload, Action<Exception> onPackLoadingFinished)
            {
                _packRefCounterFactory = packRefCounterFactory;
                _countingSharedLoadingWrapperFactory = countingSharedLoadingWrapperFactory;
                _onPackUnload = onPackUnload;
                _onPackLoadingFinished = onPackLoadingFinished;
                _wrappedOperation = wrappedOperationFactory(OnWrappedOperationFinished);
            }

            /// <summary>
            /// If the pack is already loaded, the new wrapper finishes at once with its own pack;
            /// otherwise it waits in _wrappers.
            /// </summary>
            public ISharedPackLoad GetWrapper(Action<ISharedPackLoad> wrapperFinishedCallback)
            {
                var wrapper = _countingSharedLoadingWrapperFactory(_wrappedOperation.GetWrapper, wrapperFinishedCallback);

                if(_packFactory!= null)
                {
                    wrapper.FinishOperation(_packFactory.Produce(), null);
                }
                else
                {
                    _wrappers.Add(wrapper);
                }

                return wrapper;
            }

            private void OnWrappedOperationFinished(ISharedLoadOperationInternal operation)
            {
                // The owner is told first in every branch, so the handler's cached state is
                // updated before any caller's callback runs.
                if (operation.finishedWrappedOperation.exception != null)
                {
                    _onPackLoadingFinished(operation.finishedWrappedOperation.exception);

                    for (int i = 0; i < _wrappers.Count; ++i)
                    {
                        _wrappers[i].FinishOperation(null, operation.finishedWrappedOperation.exception);
                    }
                    _wrappers.Clear();
                }
                else if (operation.finishedWrappedOperation.result != null)
                {
                    _packFactory = _packRefCounterFactory(operation.finishedWrappedOperation.result, _onPackUnload);
                    _onPackLoadingFinished(null);

                    // All packs are produced before any wrapper finishes, so a callback that
                    // unloads its pack right away runs only after every waiting caller already
                    // holds one.
                    List<IPack> packList = new List<IPack>();

                    for (int i = 0; i < _wrappers.Count; ++i)
                    {
                        packList.Add(_packFactory.Produce());
                    }

                    for (int i = 0; i < _wrappers.Count; ++i)
                    {
                        _wrappers[i].FinishOperation(packList[i], null);
                    }
                    _wrappers.Clear();
                }
                else
                {
                    // A finish with neither result nor exception is treated as a failure so that
                    // no caller waits forever.
                    _onPackLoadingFinished(new System.Exception("Both Exception and Result were null on pack load finish"));

                    for (int i = 0; i < _wrappers.Count; ++i)
                    {
                        _wrappers[i].FinishOperation(null, new System.Exception("Both Exception and Result were null on pack load finish"));
                    }
                    _wrappers.Clear();
                }
            }

            private IList<ICountingSharedLoadingWrapper> _wrappers = new List<ICountingSharedLoadingWrapper>();
            private Func<IPack, Action, IPackFactory> _packRefCounterFactory;
            private Func<Func<Action<IAsyncFunc<IProgress, IPack>>, IAsyncFunc<IProgress, IPack>>, Action<ISharedPackLoad>, ICountingSharedLoadingWrapper> _countingSharedLoadingWrapperFactory;
            private readonly Action _onPackUnload;
            private readonly Action<Exception> _onPackLoadingFinished;
            private ISharedLoadOperationInternal _wrappedOperation;
            /// <summary>
            /// Set once the load succeeds; from then on GetWrapper serves packs from it instead of
            /// queuing callers.
            /// </summary>
            private IPackFactory _packFactory;
        }
    }
}
