namespace DynamicContent.SharedOperations
{
	public interface ISharedDownloadOperation : ISharedOperation<ISharedPackDownload>
	{
	}
}
