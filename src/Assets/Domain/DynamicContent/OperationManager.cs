/*
 * Contract for cancelling every operation the manager has running.
 */
namespace DynamicContent
{
	public interface IOperationManager
	{
		void CancelAllRunningOperations();
	}
}
