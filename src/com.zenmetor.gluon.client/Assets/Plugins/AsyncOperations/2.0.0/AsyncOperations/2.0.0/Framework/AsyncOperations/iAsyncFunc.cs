/*
 * An operation that exposes a typed result but no progress value.
 */
namespace Zenmetor.AsyncOperations
{
	public interface IAsyncFunc<OperationResult> : IAsyncOperation
	{
		OperationResult result { get; }
	}
}
