namespace DynamicContent.SharedOperations
{
	public interface ISharedDecompressOperation : ISharedOperation<ISharedPackDecompress>
	{
	}
}
