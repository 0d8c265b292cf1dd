namespace DynamicContent.SharedOperations
{
	public interface ISharedPackCheckQueueWrapper : ISharedPackCheck, ISharedOperationQueueItem<ISharedPackCheck>
	{
	}
}
