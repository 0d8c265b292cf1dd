namespace DynamicContent.SharedOperations
{
	public interface ISharedCheckOperation : ISharedOperation<ISharedPackCheck>
	{
	}
}
