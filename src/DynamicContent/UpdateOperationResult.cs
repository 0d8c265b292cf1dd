/*
 * Read-only pair of the loaded index pack and the resolved A/B testing settings, created by the
 * update operations' Finish when they succeed.
 */
using Zenmetor.AssetBundles;
using System.Collections.Generic;

namespace DynamicContent
{
    public class UpdateOperationResult : IUpdateOperationResult
    {
        public UpdateOperationResult(IPack pack, IDictionary<string, string> abTesting)
        {
            this.pack = pack;
            this.abTesting = abTesting;
        }

        #region IUpdateOperationResult implementation
        public IPack pack { get; private set; }
        public IDictionary<string, string> abTesting { get; private set; }
        #endregion
    }
}
