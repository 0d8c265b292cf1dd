/*
 * Bundle states run from Unknown, the 0 default, through Absent to Ready, with a nullable size.
 */
namespace Zenmetor.AssetBundles
{
	public enum BundleState
	{
		Unknown,
		Absent,
		AvailableOnline,
		Compressed,
		Ready
	}

	public interface IBundleCheckResult
	{
		BundleState bundleState { get; }
		long? bundleSize { get; }
	}
}
