using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IUpdateOperation : IAsyncFunc<IUpdateOperationResult>
	{
	}
}
