/*
 * An operation that exposes progress of the generic OperationProgress type and no result.
 */
namespace Zenmetor.AsyncOperations
{
	public interface IAsyncAction<OperationProgress> : IAsyncOperation
	{
		OperationProgress progress { get; }
	}
}
