// ReSharper disable once CheckNamespace
namespace Zenmetor.VideoAds
{
	public interface IProvider
	{
		/// <summary>
		/// Init returns the implementation, so each provider acts as a factory for IProviderImpl.
		/// </summary>
		Zenmetor.VideoAds.Providers.IProviderImpl Init();
	}
}
