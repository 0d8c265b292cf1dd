/*
 * Exposes both typed progress and a typed result; generic arity keeps it distinct from
 * IAsyncFunc<OperationResult>.
 */
namespace Zenmetor.AsyncOperations
{
	public interface IAsyncFunc<OperationProgress, OperationResult> : IAsyncOperation
	{
		OperationProgress progress { get; }

		OperationResult result { get; }
	}
}
