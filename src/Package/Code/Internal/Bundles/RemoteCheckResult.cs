/*
 * Immutable value holding a remote bundle's state and optional size, exposed through
 * IRemoteCheckResult and dumped by ToString for diagnostics.
 */
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class RemoteCheckResult : IRemoteCheckResult
    {
        private RemoteBundleState _remoteBundleState;
        /// <summary>
        /// Null when the size is unknown, as when the cache download had no progress to read.
        /// </summary>
        private long? _remoteBundleSize;

        public RemoteCheckResult(RemoteBundleState remoteBundleState, long? remoteBundleSize)
        {
            _remoteBundleState = remoteBundleState;
            _remoteBundleSize = remoteBundleSize;
        }

        RemoteBundleState IRemoteCheckResult.remoteBundleState
        {
            get { return _remoteBundleState; }
        }

        long? IRemoteCheckResult.remoteBundleSize
        {
            get { return _remoteBundleSize; }
        }

        /// <summary>
        /// Dumps both fields, including a null size.
        /// </summary>
        public override string ToString()
        {
            return Helper.DumpToString(this, new Dictionary<string, object>()
                                         {
                                                 { "remoteBundleState", _remoteBundleState },
                                                 { "remoteBundleSize", _remoteBundleSize }
                                         }
                                    );            
        }
    }
}
