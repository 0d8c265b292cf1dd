/// <summary>
/// How a ZenmetorOnAction ended. Gluon's errors are folded into the few kinds the game tells apart.
/// </summary>
public class ZenmetorOnActionResult {
	
	public enum ErrorType {
		None,
		NotConnected,
		Timeout,
		InvalidRequest,
		ServerError,
		DCPNotAuthenticated,
		DCPNotUpToDate,
		DCPClientObsolete,
		EnvironmentNotFound,
		DCPUnknownState,
	}
	
	public bool Success { get; private set; }
	public ErrorType errorType { get; private set; }
	public bool SetZenmetorOnError { get; private set; }		// True if this failure marks the online service as having an error.
	public string description { get; private set; }
	
	public static ZenmetorOnActionResult Succeeded() {
		ZenmetorOnActionResult result                   = new ZenmetorOnActionResult();
		result.Success                                  = true;
		result.errorType                                = ErrorType.None;
		return result;
	}
	
	public static ZenmetorOnActionResult Failed(zenmetor.Gluon.ErrorType gluonError, string description, bool setZenmetorOnError) {
		ZenmetorOnActionResult result                   = new ZenmetorOnActionResult();
		result.Success                                  = false;
		result.errorType                                = FromGluon(gluonError);
		result.SetZenmetorOnError                       = setZenmetorOnError;
		result.description                              = gluonError + ": " + description;
		return result;
	}
	
	private static ErrorType FromGluon(zenmetor.Gluon.ErrorType gluonError) {
		switch(gluonError) {
			case zenmetor.Gluon.ErrorType.NO_ERROR:
				return ErrorType.None;
			case zenmetor.Gluon.ErrorType.NOT_CONNECTED:
			case zenmetor.Gluon.ErrorType.SEND_ERROR:
			case zenmetor.Gluon.ErrorType.CANCELLED:
				return ErrorType.NotConnected;
			case zenmetor.Gluon.ErrorType.TIMEOUT:
				return ErrorType.Timeout;
			case zenmetor.Gluon.ErrorType.INVALID_REQUEST_PARAMETERS:
			case zenmetor.Gluon.ErrorType.INVALID_PARAMETERS:
			case zenmetor.Gluon.ErrorType.INVALID_REQUEST_MESSAGE:
				return ErrorType.InvalidRequest;
			case zenmetor.Gluon.ErrorType.INVALID_SESSION:
			case zenmetor.Gluon.ErrorType.SESSION_EXPIRED:
			case zenmetor.Gluon.ErrorType.NOT_LOGGED_IN:
			case zenmetor.Gluon.ErrorType.AUTHENTICATION_FAILURE:
			case zenmetor.Gluon.ErrorType.PLAYER_NOT_FOUND:
			case zenmetor.Gluon.ErrorType.CREDENTIAL_NOT_FOUND:
				return ErrorType.DCPNotAuthenticated;
			case zenmetor.Gluon.ErrorType.UPDATE_REQUIRED:
			case zenmetor.Gluon.ErrorType.INVALID_REQUEST_DEPRECATED:
				return ErrorType.DCPClientObsolete;
			case zenmetor.Gluon.ErrorType.INVALID_GAMEID:
				return ErrorType.EnvironmentNotFound;
			default:
				return ErrorType.ServerError;
		}
	}
}
