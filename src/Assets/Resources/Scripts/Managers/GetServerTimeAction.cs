using System;
using zenmetor.Gluon;

/// <summary>
/// Asks the game server for its UTC time and gives it to ServerTimeHelper.
/// </summary>
public class GetServerTimeAction : ZenmetorOnAction {
	
	public GetServerTimeAction(bool setZenmetorOnError) : base(setZenmetorOnError) {
	}
	
	protected override void Run() {
		new GetCurrentUTCTimeMessage().Send(OnServerTime);
	}
	
	private void OnServerTime(GetCurrentUTCTimeMessage message) {
		if(!message.succeeded) {
			Fail(message.response.errorType, message.response.description);
			return;
		}
		DateTime utc                                    = message.response.time.ToUniversalTime();
		ServerTimeHelper.SetServerTime(utc);
		ZenmetorOnHandler.Data.lastServerTimeUtc        = utc;
		ZenmetorOnLogger.Log(LogLevel.LOG_LEVEL_INFO, "Server time {0:u}", utc);
		Succeed();
	}
}
