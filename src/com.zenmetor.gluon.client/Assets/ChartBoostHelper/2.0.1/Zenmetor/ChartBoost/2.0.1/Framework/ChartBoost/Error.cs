/*
 * Failure reasons with no success member; Internal is 0 and the default value.
 */
namespace Zenmetor.ChartBoost
{
	public enum Error
	{
		Internal,
		InternetUnavailable,
		TooManyConnections,
		WrongOrientation,
		FirstSessionInterstitialsDisabled,
		NetworkFailure,
		NoAdFound,
		SessionNotStarted,
		AgeGateFailure,
		UserCancellation
	};
}
