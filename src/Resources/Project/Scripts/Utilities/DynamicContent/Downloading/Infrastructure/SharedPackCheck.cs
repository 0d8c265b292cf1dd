/*
 * Runs the handler's online check through the base wrapper's Start and converts the outcome into a
 * shared check result. OnCheckFinished builds that result and stores it. GetResult only returns
 * the stored value, so it is null until the finish handler has succeeded.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Utilities;
using Zenmetor.AssetBundles;

namespace DynamicContent.SharedOperations
{
    public class SharedPackCheck: AsyncFuncWrapper<ISharedPackCheckResult, IAsyncFunc<IPackCheckResult>>, ISharedPackCheck
    {
        private Action<ISharedPackCheck> _onFinish;
        /// <summary>
        /// Set only by OnCheckFinished when the check ends without an exception.
        /// </summary>
        private ISharedPackCheckResult _finalResult;

        public SharedPackCheck(IPackHandler handler, Action<ISharedPackCheck> onFinish)
        {
            _onFinish = onFinish;
            Start(
                handler.CheckOnline,
                GetResult,
                OnCheckFinished,
                UserOnFinish);
        }

        private void UserOnFinish()
        {
            if (_onFinish != null)
            {
                _onFinish(this);
                // Cleared after the first call, so the caller is notified at most once.
                _onFinish = null;
            }
        }


        public ISharedPackCheckResult GetResult(IAsyncFunc<IPackCheckResult> operation)
        {
            return _finalResult;
        }

        public void OnCheckFinished(IAsyncFunc<IPackCheckResult> check, bool wasCancelled)
        {
            // The exception check must come first because check.result is read next; rethrowing
            // leaves the stored result null.
            if (check.exception != null) { throw check.exception; }
            SharedPackState stateResult;
            
            // Each pack state maps to the shared state of the same name, and any other value
            // becomes Unknown.
            switch (check.result.bundlePackState)
            {
                case PackState.Absent:
                    stateResult = SharedPackState.Absent;
                    break;
                case PackState.AvailableOnline:
                    stateResult = SharedPackState.AvailableOnline;
                    break;
                case PackState.Compressed:
                    stateResult = SharedPackState.Compressed;
                    break;
                case PackState.Ready:
                    stateResult = SharedPackState.Ready;
                    break;
                default:
                    stateResult = SharedPackState.Unknown;
                    break;
            }

            _finalResult = new SharedPackCheckResult(stateResult, check.result.bundlePackSize);
        }
    }
}
