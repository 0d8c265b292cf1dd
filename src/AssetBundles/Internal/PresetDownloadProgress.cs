/*
 * Snapshot of download progress with optional byte counts. An explicit progress value always wins.
 * Only when it is null, and both counts are given with a positive total, is it derived as
 * downloaded over total: 256 of 1024 gives 0.25. With a zero or missing total, progress stays
 * null.
 */
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal {
	public sealed class PresetDownloadProgress : IDownloadProgress {
        public PresetDownloadProgress(float? progress, long? bytesDownloaded = null, long? bytesToDownload = null) {
            _progress = progress;
            if (_progress == null && bytesDownloaded != null && bytesToDownload != null) {
                if (bytesToDownload != null && bytesToDownload.Value > 0) {
                    _progress = bytesDownloaded.Value / (float?)bytesToDownload.Value;
                }
            }

            _bytesDownloaded = bytesDownloaded;
            _bytesToDownload = bytesToDownload;
        }

        float? IDownloadProgress.progress { get { return _progress; } }

        long? IDownloadProgress.bytesDownloaded { get { return _bytesDownloaded; } }

        long? IDownloadProgress.bytesToDownload { get { return _bytesToDownload; } }

        public override string ToString() {
            return Helper.DumpToString(this, new Dictionary<string, object> { { "progress", _progress }, { "bytesDownloaded", _bytesDownloaded }, { "bytesToDownload", _bytesToDownload } });
        }

        private float? _progress;
        private long? _bytesDownloaded;
        private long? _bytesToDownload;
    }
}
