using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to <code>ICustomGameServerMessagingClient.SendCustomGameServerMessageRequest</code>
	/// </summary>
	public class CustomGameServerMessageResponse : AbstractGluonResponseMessage {
		public CustomGameServerMessageResponse() {}
		
		/// <summary>
		/// Object containing the response data.
		/// </summary>
		/// <value>Payload object.</value>
		public object payload { get; set; }

		public override string ToString() {
			// payload prints through its own ToString on the line after its heading; null prints
			// as empty.
			string result = "CustomGameServerMessageResponse: \n" +
				"  payload: \n" + this.payload + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
