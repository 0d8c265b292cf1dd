using zenmetor.Gluon;

/// <summary>
/// Sends a store's receipt to the game server for validation; Valid only when the server answers that the receipt
/// is valid for the product bought.
/// </summary>
public class ValidateIAPAction : ZenmetorOnAction {
	
	private readonly string _productId;
	private readonly string _receipt;
	
	public ValidateIAPAction(string productId, string receipt) : base(false) {
		_productId                                      = productId;
		_receipt                                        = receipt;
	}
	
	public bool Valid { get; private set; }
	
	protected override void Run() {
		GluonMessage<ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse> message = new GluonMessage<ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse>(
			new ValidateInAppPurchaseRequest(_receipt));
		message.onCompleted                             = OnValidated;
		message.Send();
	}
	
	private void OnValidated(GluonMessage<ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse> message) {
		if(!message.succeeded) {
			Fail(message.response.errorType, message.response.description);
			return;
		}
		if(!message.response.valid || message.response.productId != _productId) {
			Fail(ErrorType.IAP_INVALID, "Receipt of " + _productId + " not valid (product " + message.response.productId + ")");
			return;
		}
		Valid                                           = true;
		Succeed();
	}
}
