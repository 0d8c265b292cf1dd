/*
 * Local bundle states, with Absent as 0 and the default, plus a nullable size.
 */
namespace Zenmetor.AssetBundles
{
	public enum LocalBundleState
	{
		Absent,
		RequiresCaching,
		Compressed,
		Ready
	}

	public interface ILocalCheckResult
	{
		LocalBundleState localBundleState { get; }
		long? localBundleSize { get; }
	}
}
