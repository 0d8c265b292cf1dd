/*
 * An operation handed out while a request waits in a queue. Until SetWrapper supplies the real
 * operation, it reports not finished and no exception. After that it forwards isFinished,
 * exception and Cancel to the real operation. Cancelling before SetWrapper marks it finished with
 * a cancellation exception and makes a later SetWrapper do nothing.
 */
using System;
using System.Collections;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public abstract class SharedOperationQueueWrapper<TOperation> : IAsyncOperation, ISharedOperationQueueItem<TOperation> where TOperation : class, IAsyncOperation
        {
            protected SharedOperationQueueWrapper(Action<TOperation> onOperationFinishedCallback)
            {
                WasCanceledPrematurely = false;
                // The finish callback goes down one path only: it is passed to the real operation
                // in SetWrapper or called in Cancel, and it is cleared after either.
                _onOperationFinishedCallback = onOperationFinishedCallback ?? ((TOperation operation) => {});
            }

            protected TOperation Operation
            {
                get;
                private set;
            }

            public bool isFinished
            {
                get
                {
                    if(WasCanceledPrematurely)
                    {
                        return true;
                    }
                    if (Operation == null)
                    {
                        return false;
                    }
                    return Operation.isFinished;
                }
            }

            protected bool WasCanceledPrematurely
            {
                get;
                private set;
            }

            public void Cancel()
            {
                if(Operation == null)
                {
                    WasCanceledPrematurely = true;
                    // The item reports itself, cast to TOperation, as the finished operation.
                    var finishedOperation = this as TOperation;
                    _onOperationFinishedCallback(finishedOperation);
                    _onOperationFinishedCallback = null;
                }
                else
                {
                    Operation.Cancel();
                }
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
                get
                {
                    if(WasCanceledPrematurely)
                    {
                        // A new cancellation exception is built on each read, so two reads do not
                        // return the same instance.
                        return new AsyncOperationCancelledException();
                    }
                    if (Operation != null)
                    {
                        return Operation.exception;
                    }
                    return null;
                }    
            }

            #region ISharedOperationQueueItem implementation
            /// <summary>
            /// Ignored after an early cancel, so a cancelled request never creates the real
            /// operation.
            /// </summary>
            public void SetWrapper(OperationFactory<TOperation> factory)
            {
                if(WasCanceledPrematurely == false)
                {
                    Operation = factory(_onOperationFinishedCallback);
                    _onOperationFinishedCallback = null;
                }
            }
            #endregion

            private Action<TOperation> _onOperationFinishedCallback;
        }
    }
}
