/*
 * Caller-facing wrapper for a shared pack load, keeping progress and result types unchanged.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public class SharedPackLoadWrapper : SharedFuncWrapper<IProgress, IPack, IProgress, IPack>, ISharedPackLoad, ISharedPackLoadWrapper
        {
            public SharedPackLoadWrapper(IAsyncFunc<IProgress, IPack> operation, Action<ISharedOperationWrapper> onCancel, Action<IAsyncFunc<IProgress, IPack>> userCallback)
                : base(operation, onCancel)
            {
                // The pack is copied from the shared operation when the finish callback runs.
                // Before that, result is null; the caller's callback, if any, sees it already set.
                SetUserCallback(()=>{
                    _result = operation.result;
                    if(userCallback != null)
                    {
                        userCallback(this);
                    }
                });
            }

            /// <summary>
            /// Progress, by contrast, is read live from the shared operation.
            /// </summary>
            public override IProgress progress
            {
                get
                {
                    return _operation.progress;
                }
            }

            public override IPack result
            {
                get
                {
                    return _result;
                }
            }

            private IPack _result;
        }
    }
}
