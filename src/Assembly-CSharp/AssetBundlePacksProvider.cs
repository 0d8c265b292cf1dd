using DynamicContent;
using Zenmetor.DebugUtils;

public class AssetBundlePacksProviderLogger : LoggerSingleton<AssetBundlePacksProviderLogger>
{
	public AssetBundlePacksProviderLogger()
	{
		SetLoggerName("App.DLC.AssetBundlePacksProvider");
	}
}
