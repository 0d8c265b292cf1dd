// Part of the stand-in for AJavaTools, the game maker's Android tools plugin, written from the game's callers: the
// build is a Google Play build; free space is that of this machine's disk under the run folder; string resources
// are not shipped, so a string is its name followed by its arguments.
using System.IO;
using UnityEngine;

namespace AJavaTools
{
    public static class Properties
    {
        public static bool IsBuildAmazon() { return false; }

        public static bool IsBuildTStore() { return false; }
    }

    public static class UI
    {
        public static string GetString(string name, string[] args)
        {
            return args == null || args.Length == 0 ? name : name + " " + string.Join(" ", args);
        }
    }

    public static class DeviceInfo
    {
        // Bytes free on the disk that holds path; a phone path that this machine lacks ("/sdcard/") is the app's storage.
        public static long GetFreeSpace(string path)
        {
            string dir = !string.IsNullOrEmpty(path) && Directory.Exists(path) ? path : Application.persistentDataPath;
            return new DriveInfo(Path.GetFullPath(dir)).AvailableFreeSpace;
        }

        public static string GetAndroidID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
