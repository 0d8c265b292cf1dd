/*
 * Caller-facing wrapper for a shared pack download, built on the four-type SharedFuncWrapper with
 * progress and result types unchanged.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using DynamicContent.SharedOperations;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public class SharedPackDownloadWrapper : SharedFuncWrapper<IDownloadProgress, ISharedPackCheckResult, IDownloadProgress, ISharedPackCheckResult>, ISharedPackDownload, ISharedPackDownloadWrapper
        {
            public SharedPackDownloadWrapper(ISharedPackDownload operation, Action<ISharedOperationWrapper> onCancel, Action<ISharedPackDownload> userCallback)
                : base(operation, onCancel)
            {
                // Registers the caller's callback with the base, which passes it this wrapper; a
                // null callback is skipped.
                SetUserCallback(()=>{
                    if(userCallback != null)
                    {
                        userCallback(this);
                    }
                });
            }

            /// <summary>
            /// Progress and result are read live from the shared operation, whereas the load
            /// wrapper keeps the result it had at finish.
            /// </summary>
            public override IDownloadProgress progress
            {
                get
                {
                    return _operation.progress;
                }
            }

            public override ISharedPackCheckResult result
            {
                get
                {
                    return _operation.result;
                }
            }
        }
    }
}
