/*
 * Progress objects whose values are fixed when constructed and can only be read afterwards, for
 * reporting a known progress where no live operation supplies one; any of the values may be null.
 */
using Zenmetor.AssetBundles;

namespace DynamicContent
{
    /// <summary>
    /// Carries byte counts next to the progress fraction, all three set once in the constructor.
    /// </summary>
    public class ConstantDownloadProgress : IDownloadProgress
    {
        public ConstantDownloadProgress(float? progress, long? bytesDownloaded, long? bytesToDownload)
        {
            this.progress = progress;
            this.bytesDownloaded = bytesDownloaded;
            this.bytesToDownload = bytesToDownload;
        }

        #region IDownloadProgress implementation

        public float? progress
        {
            get;
            private set;
        }

        public long? bytesDownloaded
        {
            get;
            private set;
        }

        public long? bytesToDownload
        {
            get;
            private set;
        }
        #endregion
    }

    public class ConstantProgress : IProgress
    {
        public ConstantProgress(float? progress)
        {
            this.progress = progress;
        }

        #region IProgress implementation

        public float? progress
        {
            get;
            private set;
        }

        #endregion
    }
}
