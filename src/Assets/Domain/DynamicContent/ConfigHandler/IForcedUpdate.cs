using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IForcedUpdate : IAsyncFunc<IForcedUpdateResult>
	{
	}
}
