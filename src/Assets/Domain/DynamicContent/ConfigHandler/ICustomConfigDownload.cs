using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface ICustomConfigDownload : IAsyncFunc<ICustomConfigDownloadResult>
	{
	}
}
