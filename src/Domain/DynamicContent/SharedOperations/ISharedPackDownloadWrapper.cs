namespace DynamicContent.SharedOperations
{
	public interface ISharedPackDownloadWrapper : ISharedPackDownload, ISharedOperationWrapper
	{
	}
}
