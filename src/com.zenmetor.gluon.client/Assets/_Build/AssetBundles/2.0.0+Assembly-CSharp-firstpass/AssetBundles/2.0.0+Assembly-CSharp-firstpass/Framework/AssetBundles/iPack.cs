namespace Zenmetor.AssetBundles
{
	// A pack: the bundles that an index bundle lists, loaded together; its assets are found by their full asset path.
	public interface IPack : IBundle
	{
	}
}
