/*
 * Shares one real operation among many caller wrappers and cancels it only when the last tracked
 * wrapper is cancelled. The constructor creates the real operation with OnOperationFinished as its
 * callback. GetWrapper builds one wrapper per caller and tracks it until the operation finishes;
 * at that point every tracked wrapper is finished and the list is emptied. The owner hears once
 * about the finish, or once about a cancel by ref count just before the real operation is
 * cancelled.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public class OperationRefCounter<TOperation, TWrapper> : IOperationRefCounter<TOperation>
        where TOperation : IAsyncOperation
        where TWrapper : ISharedOperationWrapper, TOperation
        {
            public OperationRefCounter(Func<Action<TOperation>, TOperation> operationFactory,
        #region GetWrapperTemplateParams
                                       Func<TOperation, Action<ISharedOperationWrapper>, Action<TOperation>, TWrapper> wrapperFactory,
        #endregion
                                       Action<TOperation> operationFinishedCallback, Action<TOperation> operationCanceledByRefCount)
            {
                _wrapperFactory = wrapperFactory;
                _operationFinishedCallback = operationFinishedCallback;
                _operationCanceledByRefCount = operationCanceledByRefCount;
                realOperation = operationFactory(OnOperationFinished);
            }

            /// <summary>
            /// Public because it is the callback given to the real operation. The owner callback is
            /// cleared so it fires once, and emptying the list stops OnCancel from acting after the
            /// finish.
            /// </summary>
            public void OnOperationFinished(TOperation operation)
            {
                if(_operationFinishedCallback != null)
                {
                    _operationFinishedCallback(operation);
                    _operationFinishedCallback = null;
                }

                foreach(var wrapper in _wrapperList)
                {
                    wrapper.FinishOperation();
                }
                
                _wrapperList.Clear();
                _operationCanceledByRefCount = null;
            }

        #region GetWrapperTemplateImpl
            public TOperation GetWrapper(Action<TOperation> userCallback)
            {
                TWrapper operation = _wrapperFactory(realOperation, OnCancel, userCallback);
                // A caller who arrives after the finish is finished at once and never tracked, so
                // it cannot affect the count.
                if(realOperation.isFinished)
                {
                    operation.FinishOperation();
                }
                else
                {
                    _wrapperList.Add(operation);
                }
                return operation;
            }
        #endregion

            /// <summary>
            /// Only tracked wrappers count, and removing the last one tells the owner before the
            /// real operation is cancelled. Example: with two wrappers, cancelling one leaves one
            /// and the operation keeps running; cancelling the second one cancels it.
            /// </summary>
            private void OnCancel(ISharedOperationWrapper cancelledWrapper)
            {
                if(_wrapperList.Contains(cancelledWrapper))
                {
                    _wrapperList.Remove(cancelledWrapper);
                    if(_wrapperList.Count == 0)
                    {
                        _operationCanceledByRefCount(realOperation);
                        realOperation.Cancel();
                        _operationCanceledByRefCount = null;
                    }
                }
            }

            public TOperation realOperation
            {
                get;
                private set;
            }
            private List<ISharedOperationWrapper> _wrapperList = new List<ISharedOperationWrapper>();
            private Func<TOperation, Action<ISharedOperationWrapper>, Action<TOperation>, TWrapper> _wrapperFactory;
            private Action<TOperation> _operationFinishedCallback;
            private Action<TOperation> _operationCanceledByRefCount;
        }
    }
}
