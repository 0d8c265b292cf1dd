/*
 * Holds a bundle state and an optional size, with neither changing after construction. Both are
 * exposed only through explicit IBundleCheckResult properties, so callers must read them through
 * the interface. A null size means the size is unknown, as when readiness comes from the Unity
 * cache.
 */
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class BundleCheckResult : IBundleCheckResult
    {
        private BundleState _bundleState;
        private long? _bundleSize;

        public BundleCheckResult(BundleState bundleState, long? bundleSize = null)
        {
            _bundleState = bundleState;
            _bundleSize = bundleSize;
        }

        BundleState IBundleCheckResult.bundleState
        {
            get { return _bundleState; }
        }

        long? IBundleCheckResult.bundleSize
        {
            get { return _bundleSize; }
        }

        /// <summary>
        /// A null size is passed into the dump unchanged.
        /// </summary>
        public override string ToString()
        {
            var dict = new Dictionary<string, object>()
                       {
                           { "bundleState", _bundleState },
                           { "bundleSize", _bundleSize }
                       };
            var result = Helper.DumpToString(this, dict);
            return result;
        }
    }
}
