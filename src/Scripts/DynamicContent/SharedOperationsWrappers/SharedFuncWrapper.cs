/*
 * Abstract base for caller wrappers over a shared function that has both progress and result.
 * Subclasses expose the wrapped values, possibly under other types, through the two abstract
 * properties.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public abstract class SharedFuncWrapper<TProgress, TResult, TWrappedProgress, TWrappedResult> : SharedOperationWrapper<IAsyncFunc<TWrappedProgress, TWrappedResult>>, IAsyncFunc<TProgress, TResult>
        {
            public abstract TProgress progress { get; }
            public abstract TResult result { get; }

            public SharedFuncWrapper(IAsyncFunc<TWrappedProgress, TWrappedResult> operation, Action<ISharedOperationWrapper> onCancel)
                : base(operation, onCancel)
            {
            }
        }
    }
}
