using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IForcedUpdateHandler : IAsyncFunc<IForcedUpdateHandlerResult>
	{
	}
}
