// ReSharper disable once CheckNamespace

namespace Zenmetor.ZenmetorAnalytic
{
	/// <summary>
	/// Unknown is 0, so an AWSRegion value that is never set reads Unknown.
	/// </summary>
	public enum AWSRegion
	{
		Unknown,
		USEast1,
		USWest1,
		USWest2,
		EUWest1,
		EUCentral1,
		APSoutheast1,
		APNortheast1,
		APSoutheast2,
		SAEast1,
		CNNorth1
	}
}
