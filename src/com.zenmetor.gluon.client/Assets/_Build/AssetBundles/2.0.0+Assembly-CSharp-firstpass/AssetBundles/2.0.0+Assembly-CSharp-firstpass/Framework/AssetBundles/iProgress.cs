/*
 * A nullable float, so an implementation may return null instead of a number.
 */
namespace Zenmetor.AssetBundles
{
	public interface IProgress
	{
		float? progress { get; }
	}
}
