/*
 * Read-only record of one tag-based file check: the remote file's status, whether a local copy
 * exists, and whether that copy is current.
 */
using Zenmetor.DownloadableFiles;
namespace DynamicContent
{
    public class ETaggedFileCheckResult : IETaggedFileCheckResult
    {
        public ETaggedFileCheckResult(FileStatus remoteStatus, bool isCachedLocally, bool isUpToDateLocally)
        {
            this.remoteStatus = remoteStatus;
            this.isCachedLocally = isCachedLocally;
            this.isUpToDateLocally = isUpToDateLocally;
        }
        public FileStatus remoteStatus { get; private set; }
        public bool isCachedLocally { get; private set; }
        public bool isUpToDateLocally { get; private set; }
    }
}
