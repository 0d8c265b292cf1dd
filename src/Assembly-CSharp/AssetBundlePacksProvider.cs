/*
 * Logger singleton whose output is named App.DLC.AssetBundlePacksProvider, set in its constructor.
 */
using DynamicContent;

public class AssetBundlePacksProviderLogger : LoggerSingleton<AssetBundlePacksProviderLogger>
{
	public AssetBundlePacksProviderLogger()
	{
		SetLoggerName("App.DLC.AssetBundlePacksProvider");
	}
}
