using System;
using System.Collections.Generic;
using System.Globalization;
using zenmetor.Gluon;

/// <summary>
/// Takes the hard currency that was gifted to the player on the server (attribute "player_hc_gift"): removes it
/// there and adds it to PlayerData.HCGift, which MainSingleton.CheckGift pays out.
/// </summary>
public class GetGiftAction : ZenmetorOnAction {
	
	private int _gift                                   = 0;
	
	public GetGiftAction() : base(false) {
	}
	
	protected override void Run() {
		GluonMessage<GetAttributesRequest, GetAttributesResponse> message = new GluonMessage<GetAttributesRequest, GetAttributesResponse>(
			new GetAttributesRequest(ZenmetorOnHandler.PlayerId, new List<string>(ZenmetorOnHandler.Attributes.Gift)));
		message.onCompleted                             = OnGiftAttributes;
		message.Send();
	}
	
	private void OnGiftAttributes(GluonMessage<GetAttributesRequest, GetAttributesResponse> message) {
		if(!message.succeeded) {
			Fail(message.response.errorType, message.response.description);
			return;
		}
		_gift                                           = 0;
		if(message.response.attributes != null) {
			foreach(PlayerAttribute attribute in message.response.attributes) {
				if(attribute.name == ZenmetorOnHandler.Attributes.PlayerHCGift && attribute.value != null) {
					try {
						_gift                          += Convert.ToInt32(attribute.value, CultureInfo.InvariantCulture);
					}
					catch(FormatException) {
						ZenmetorOnLogger.Log(LogLevel.LOG_LEVEL_WARN, "Gift attribute is not a number: {0}", attribute.value);
					}
				}
			}
		}
		if(_gift <= 0 || !SingletonSpawningMonoBehaviour<MainSingleton>.Exists) {
			Succeed();
			return;
		}
		GluonMessage<DeleteAttributesRequest, DeleteAttributesResponse> take = new GluonMessage<DeleteAttributesRequest, DeleteAttributesResponse>(
			new DeleteAttributesRequest(ZenmetorOnHandler.PlayerId, new List<string>() { ZenmetorOnHandler.Attributes.PlayerHCGift }));
		take.onCompleted                                = OnGiftTaken;
		take.Send();
	}
	
	private void OnGiftTaken(GluonMessage<DeleteAttributesRequest, DeleteAttributesResponse> message) {
		if(!message.succeeded) {
			Fail(message.response.errorType, message.response.description);
			return;
		}
		MainSingleton.PlayerData.HCGift                += _gift;
		ZenmetorOnHandler.Data.lastGift                 = _gift;
		ZenmetorOnLogger.Log(LogLevel.LOG_LEVEL_INFO, "Gift of {0} hard currency received", _gift);
		Succeed();
	}
}
