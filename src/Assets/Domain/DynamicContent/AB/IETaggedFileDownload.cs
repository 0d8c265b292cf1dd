using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IETaggedFileDownload : IAsyncOperation
	{
	}
}
