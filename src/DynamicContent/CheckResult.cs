/*
 * Holds what one periodic check pass found: each config's check result and exception, the
 * forced-update result, newly resolved A/B testing settings and the index pack check result. The
 * constructor starts the config list empty so callers can add to it directly.
 */
using System.Collections.Generic;
namespace DynamicContent
{
    public class CustomConfigInfo
    {
        public string fileName;
        public IETaggedFileCheckResult checkResult;
        public System.Exception exception;
        public CustomConfigInfo(string fileName, IETaggedFileCheckResult checkResult, System.Exception exception)
        {
            this.fileName = fileName;
            this.checkResult = checkResult;
            this.exception = exception;
        }
    }
    public class CheckResult : ICheckResult
    {
        public CheckResult()
        {
            customConfigInfo = new List<CustomConfigInfo>();
        }
        public List<CustomConfigInfo> customConfigInfo { get; set; }
        public IForcedUpdateResult forcedUpdateResult { get; set; }
        public IDictionary<string, string> newABTesting { get; set; }
        public ISharedPackCheckResult indexPackCheckResult { get; set; }
    }
}
