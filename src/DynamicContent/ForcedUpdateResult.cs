/*
 * Mutable record of a forced-update check: the update URL, the remote file status and the
 * forced-update status. Both statuses are nullable, and all three can be reassigned after
 * construction.
 */
using System;
using Zenmetor.DownloadableFiles;

namespace DynamicContent
{
    public class ForcedUpdateResult : IForcedUpdateResult
    {
        public ForcedUpdateResult(string updateUrl, Nullable<FileStatus> onlineStatus, Nullable<ForcedUpdateStatus> status)
        {
            this.onlineStatus = onlineStatus;
            this.status = status;
            this.updateUrl = updateUrl;
        }

        #region IBootResult implementation
        public Nullable<FileStatus> onlineStatus
        { get; set; }

        public Nullable<ForcedUpdateStatus> status
        { get; set; }

        public string updateUrl
        { get; set; }
        #endregion
    }
}
