using zenmetor.Gluon;

/// <summary>
/// Which online environment the game uses: its game id and endpoint for Gluon, and whether IAPs are validated.
/// Where the game server really is comes from the setting NORMANDY_GAME_SERVER (see EdgeConnection).
/// </summary>
public class ZenmetorOnHandlerConfigs {
	
	public const string GameId                                  = "normandy";
	
	public class EnvironmentState {
		public string gameId;
		public Endpoint endPoint;
		public string validateIAPs;
	}
	
	private EnvironmentState _environmentState                   = null;
	
	public void ResetEnvironmentState() {
		_environmentState                                       = null;
	}
	
	public EnvironmentState GetEnvironmentState() {
		if(_environmentState == null) {
			_environmentState                                   = new EnvironmentState();
			_environmentState.gameId                            = GameId;
			_environmentState.endPoint                          = Endpoint.PROD;
			_environmentState.validateIAPs                      = "true";
		}
		return _environmentState;
	}
}
