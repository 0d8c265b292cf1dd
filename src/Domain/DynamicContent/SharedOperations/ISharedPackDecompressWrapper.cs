namespace DynamicContent.SharedOperations
{
	public interface ISharedPackDecompressWrapper : ISharedPackDecompress, ISharedOperationWrapper
	{
	}
}
