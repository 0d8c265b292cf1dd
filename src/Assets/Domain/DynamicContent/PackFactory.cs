/*
 * Contract for producing an IPack on demand.
 */
using Zenmetor.AssetBundles;


namespace DynamicContent
{
	public interface IPackFactory
	{
		IPack Produce();
	}
}
