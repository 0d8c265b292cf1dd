// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization.Config
{
	public enum ResourceSource
	{
		/// <summary>
		/// None is the zero default; AssetBundle and AssetBundles are distinct values.
		/// </summary>
		None,
		Resources,
		AssetBundle,
		StreamingAssets,
		AssetBundles
	}
}
