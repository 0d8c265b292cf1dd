namespace DynamicContent.SharedOperations
{
	public interface ISharedPackDecompressQueueWrapper : ISharedPackDecompress, ISharedOperationQueueItem<ISharedPackDecompress>
	{
	}
}
