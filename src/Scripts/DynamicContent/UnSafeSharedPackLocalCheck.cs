/*
 * Runs the pack handler's CheckReady through AsyncFuncWrapper and turns its pack check result into
 * a shared check result. OnCheckFinished maps PackState to SharedPackState and stores that state
 * with the pack size. GetResult hands the stored value to the base as the result, and UserOnFinish
 * passes this operation to the caller's callback when one was given.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations.Utilities;

namespace DynamicContent
{
    public class UnsafeSharedPackLocalCheck : AsyncFuncWrapper<ISharedPackCheckResult, IAsyncFunc<IPackCheckResult>>, IUnsafeSharedPackLocalCheck
    {
        private readonly Action<IUnsafeSharedPackLocalCheck> _onFinish;
        private ISharedPackCheckResult _finalResult;

        public UnsafeSharedPackLocalCheck( IPackHandler handler, Action<IUnsafeSharedPackLocalCheck> onFinish )
        {
            _onFinish = onFinish;
            Start(handler.CheckReady, GetResult, OnCheckFinished, UserOnFinish);
        }

        private void OnCheckFinished(IAsyncFunc<IPackCheckResult> operation, bool wasCancelled)
        {
            if (operation.exception == null)
            {
                SharedPackState state;
                // Only Absent, AvailableOnline, Compressed and Ready are mapped; any other value
                // becomes Unknown.
                switch (operation.result.bundlePackState)
                {
                    case PackState.Absent:
                        state = SharedPackState.Absent;
                        break;
                    case PackState.AvailableOnline:
                        state = SharedPackState.AvailableOnline;
                        break;
                    case PackState.Compressed:
                        state = SharedPackState.Compressed;
                        break;
                    case PackState.Ready:
                        state = SharedPackState.Ready;
                        break;
                    default:
                        state = SharedPackState.Unknown;
                        break;
                }

                _finalResult = new DynamicContent.SharedOperations.SharedPackCheckResult(state, operation.result.bundlePackSize);
            }
            else
            {
                // A failed check is rethrown rather than stored, so no result is built for it.
                throw operation.exception;
            }
        }

        private void UserOnFinish()
        {
            if (_onFinish != null)
            {
                _onFinish(this);
            }
        }

        /// <summary>
        /// Ignores its argument and returns null until OnCheckFinished has stored a result.
        /// </summary>
        private ISharedPackCheckResult GetResult(IAsyncFunc<IPackCheckResult> operation)
        {
            return _finalResult;
        }
    }
}
