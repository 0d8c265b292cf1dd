using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface ICleanUpOperation : IAsyncOperation
	{
	}
}
