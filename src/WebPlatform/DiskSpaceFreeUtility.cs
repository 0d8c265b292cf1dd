public static class DiskSpaceFreeUtility
{
    /// <summary>
    /// Reports a fixed 1073741824 bytes, computed as uint before widening to ulong.
    /// </summary>
    public static ulong GetCurrentDiskFreeSpace()
    {
        return GetFreeDiskSpace();
    }

    private static ulong GetFreeDiskSpace()
    {
        // 1 GB of free disk space
        return 1u*1024u*1024u*1024u;
    }
}
