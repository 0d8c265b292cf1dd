/*
 * Pack states match BundleState member for member; Unknown is 0 and the default.
 */
namespace Zenmetor.AssetBundles
{
	public enum PackState
	{
		Unknown,
		Absent,
		AvailableOnline,
		Compressed,
		Ready
	}

	public interface IPackCheckResult
	{
		PackState bundlePackState { get; }
		long? bundlePackSize { get; }
	}
}
