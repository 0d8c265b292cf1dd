using zenmetor.Gluon;

/// <summary>
/// Closes the connection to the game server quietly (DisconnectReason.NONE); the next action connects again.
/// </summary>
public class DisconnectZenmetorOnAction : ZenmetorOnAction {
	
	public DisconnectZenmetorOnAction(bool setZenmetorOnError) : base(setZenmetorOnError) {
	}
	
	protected override bool NeedsLogin {
		get { return false; }
	}
	
	protected override void Run() {
		Gluon.Instance.Disconnect(DisconnectReason.NONE);
		Succeed();
	}
}
