using zenmetor.Gluon;

/// <summary>
/// Makes sure the player is logged in, so that PlayerData.ZenmetorOnPlayerId holds the online player id (for support).
/// </summary>
public class GetPlayerIdAction : ZenmetorOnAction {
	
	public GetPlayerIdAction() : base(true) {
	}
	
	protected override void Run() {
		if(string.IsNullOrEmpty(ZenmetorOnHandler.PlayerId)) {
			Fail(ErrorType.NOT_LOGGED_IN, "No online player id");
		}
		else {
			Succeed();
		}
	}
}
