/*
 * Immutable pair of a local bundle state and an optional size. Both members are explicit
 * implementations, so they are readable only through ILocalCheckResult. BundleHandlerLoadBundle
 * reads only the state, comparing it with Ready.
 */
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal {
    public sealed class LocalCheckResult : ILocalCheckResult {
        public LocalCheckResult(LocalBundleState localBundleState, long? localBundleSize) {
            _localBundleState = localBundleState; _localBundleSize = localBundleSize;
        }

        LocalBundleState ILocalCheckResult.localBundleState { get { return _localBundleState; } }

        long? ILocalCheckResult.localBundleSize { get { return _localBundleSize; } }
        
        public override string ToString() {
            return Helper.DumpToString(this, new Dictionary<string, object> { { "localBundleState", _localBundleState }, { "localBundleSize", _localBundleSize } });
        }

        private LocalBundleState _localBundleState;
        private long? _localBundleSize;
    }
}
