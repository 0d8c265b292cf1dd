/*
 * Remote states match FileStatus's order: NoConnection is 0, NotAvailable 1, Available 2.
 */
namespace Zenmetor.AssetBundles
{
	public enum RemoteBundleState
	{
		NoConnection,
		NotAvailable,
		Available
	}

	public interface IRemoteCheckResult
	{
		RemoteBundleState remoteBundleState { get; }
		long? remoteBundleSize { get; }
	}
}
