using zenmetor.Gluon;

/// <summary>
/// A step of the online service: started by ZenmetorOnHandler.Queue, it logs the device's player in if the
/// service is not authenticated, then does its requests (Run) and finishes with its Result.
/// </summary>
public abstract class ZenmetorOnAction : GameAction {
	
	private readonly bool _setZenmetorOnError;
	
	protected ZenmetorOnAction(bool setZenmetorOnError) {
		_setZenmetorOnError                             = setZenmetorOnError;
	}
	
	public ZenmetorOnActionResult Result { get; private set; }
	
	protected virtual bool NeedsLogin {
		get { return true; }
	}
	
	public override void Start() {
		base.Start();
		
		ZenmetorOnHandler handler                       = ZenmetorOnHandler.Instance;		// Spawns the online service the first time.
		if(!NeedsLogin || (handler.IsAuthenticated && Gluon.Instance.IsConnected)) {
			Run();
		}
		else {
			Gluon.Instance.Login(OnLoggedIn);
		}
	}
	
	private void OnLoggedIn(bool success) {
		if(actionState != ActionState.Started) {
			return;
		}
		if(!success) {
			Fail(Gluon.Instance.loginError, Gluon.Instance.loginErrorDescription);
			return;
		}
		ZenmetorOnHandler.Instance.Authenticate();
		Run();
	}
	
	protected abstract void Run();
	
	protected void Succeed() {
		Complete(ZenmetorOnActionResult.Succeeded());
	}
	
	protected void Fail(ErrorType error, string description) {
		Complete(ZenmetorOnActionResult.Failed(error, description, _setZenmetorOnError));
	}
	
	/// <summary>Finishes this action, not started, with the result of the same action that ran in its place.</summary>
	public void FinishWith(ZenmetorOnActionResult result) {
		if(actionState != ActionState.Created) {
			return;
		}
		base.Start();
		Complete(result);
	}
	
	private void Complete(ZenmetorOnActionResult result) {
		if(actionState != ActionState.Started) {
			return;
		}
		Result                                          = result;
		if(!result.Success) {
			ZenmetorOnLogger.Log(LogLevel.LOG_LEVEL_WARN, "{0} failed: {1}", GetType().Name, result.description);
		}
		ZenmetorOnHandler.CheckZenmetorOnActionResult(result);
		Finish();
	}
}
