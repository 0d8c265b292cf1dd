namespace Zenmetor.AssetBundles
{
	public static class RTUtils
	{
		// The index of pack "name" is the asset "name" + indexAssetNameSuffix (lower case) in the pack's index bundle.
		public const string indexAssetNameSuffix = "_index.xml";
	}
}
