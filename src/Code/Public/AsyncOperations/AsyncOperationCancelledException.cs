/*
 * Exception that marks an asynchronous operation as cancelled; the parameterless constructor
 * supplies a fixed default message.
 */
using System;

namespace Zenmetor.AsyncOperations
{
    public class AsyncOperationCancelledException : Exception
    {
        #region Constructor
        public AsyncOperationCancelledException(string message)
            : base(message)
        {
        }

        public AsyncOperationCancelledException()
            : base("AsyncOperation was cancelled")
        {
        }
        #endregion
    }
}
