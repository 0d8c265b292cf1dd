namespace DynamicContent.SharedOperations
{
	public interface ISharedPackCheckWrapper : ISharedPackCheck, ISharedOperationWrapper
	{
	}
}
