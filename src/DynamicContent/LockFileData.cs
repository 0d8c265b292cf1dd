/*
 * Plain field record of a version, update URL and forced-update status.
 */
namespace DynamicContent
{
    public class LockFileData
    {
        public string version;
        public string updateUrl;
        public ForcedUpdateStatus status;
        public LockFileData() { }
    }
}
