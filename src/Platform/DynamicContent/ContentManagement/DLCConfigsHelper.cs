/*
 * Builds the server, local and Resources locations of a config from one name used as a format
 * string, filling its {0} slot differently for each location.
 */
using System.IO;

using Zenmetor.DynamicContentPipeline;
using Zenmetor.UnityBuildSystem;

using UnityEngine;

public static class DLCConfigsHelper
{
    public static string ServerFilePath(string configName)
    {
        var bundleVersion = BuildInfo.bundleShortVersionString;

        var path = ContentLayout.Concat("http://content.example/DD2-live", ContentLayout.platformDirectory, bundleVersion, string.Format(configName, string.Empty));
        return path;
    }

    public static string LocalFilePath(string configName)
    {
        return Path.Combine(Application.persistentDataPath, LocalFileName(configName));
    }

    public static string LocalFileName(string configName)
    {       
        // For "cfg{0}.json" and bundle version "1.2" this gives "cfg_1.2.json", so each bundle
        // version keeps its own local copy, while the server path fills the slot with nothing.
        return string.Format(configName, "_" + BuildInfo.bundleShortVersionString);
    }

    public static string ResourcesFilePath(string configName)
    {
        //Need to make an extra path override for resources config
        var path = ContentLayout.Concat("ZenmetorAnalytics/Production", Path.GetFileNameWithoutExtension(string.Format(configName, string.Empty)));
        return path;
    }
}
