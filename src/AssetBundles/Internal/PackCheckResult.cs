/*
 * Immutable pair of a pack state and an optional pack size, exposed only through the explicit
 * members of IPackCheckResult. ToString lists both values, and a missing size prints as empty.
 */
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal {
	public sealed class PackCheckResult : IPackCheckResult {
        public PackCheckResult(PackState bundlePackState, long? bundlePackSize) {
            _bundlePackState = bundlePackState; _bundlePackSize = bundlePackSize;
        }

        PackState IPackCheckResult.bundlePackState { get { return _bundlePackState; } }

        long? IPackCheckResult.bundlePackSize { get { return _bundlePackSize; } }

        public override string ToString() {
            return Helper.DumpToString(this, new Dictionary<string, object> { { "bundlePackState", _bundlePackState }, { "bundlePackSize", _bundlePackSize } });
        }

        private PackState _bundlePackState;
        private long? _bundlePackSize;
    }
}
