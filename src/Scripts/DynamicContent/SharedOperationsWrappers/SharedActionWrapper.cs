/*
 * Abstract bases for caller wrappers over a shared action or a single-result function. The
 * caller-facing progress or result type may differ from the wrapped one, and each subclass
 * supplies the mapping by overriding the abstract property.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public abstract class SharedActionWrapper<TProgress, TWrappedProgress> : SharedOperationWrapper<IAsyncAction<TWrappedProgress>>, IAsyncAction<TProgress>
        {
            public abstract TProgress progress { get; }

            public SharedActionWrapper(IAsyncAction<TWrappedProgress> action, Action<ISharedOperationWrapper> onCancel)
                : base(action, onCancel)
            {
            }
        }

        public abstract class SharedFuncWrapper<TResult, TWrappedResult>: SharedOperationWrapper<IAsyncFunc<TWrappedResult>>, IAsyncFunc<TResult>
        {
            public abstract TResult result { get; }

            public SharedFuncWrapper(IAsyncFunc<TWrappedResult> operation, Action<ISharedOperationWrapper> onCancel)
                : base(operation, onCancel)
            {
            }
        }
    }
}
