namespace DynamicContent.SharedOperations
{
	public interface ISharedPackDownloadQueueWrapper : ISharedPackDownload, ISharedOperationQueueItem<ISharedPackDownload>
	{
	}
}
