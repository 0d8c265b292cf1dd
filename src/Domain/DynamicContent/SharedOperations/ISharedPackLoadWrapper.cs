namespace DynamicContent.SharedOperations
{
	public interface ISharedPackLoadWrapper : ISharedPackLoad, ISharedOperationWrapper
	{
	}
}
