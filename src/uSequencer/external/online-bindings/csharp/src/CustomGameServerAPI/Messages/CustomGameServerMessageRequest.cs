using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// Asynchronous request conveyed to a CGS. A CGS could have registered multiple
	/// listeners of CGS message requests, however, only one listener will receive the message.
	/// </summary>
	public class CustomGameServerMessageRequest : AbstractGluonMessage {
		/// <summary>
		/// payload can be any object; it is stored as given and printed through its own ToString.
		/// </summary>
		public CustomGameServerMessageRequest(object payload, string cgsId) {
			this.payload = payload;
			this.cgsId = cgsId;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}
		
		public CustomGameServerMessageRequest(object payload, string cgsId, string passthrough) {
			this.payload = payload;
			this.cgsId = cgsId;
			this.passthrough = passthrough;
		}
		
		/// <summary>
		/// Object containing the payload.
		/// </summary>
		/// <value>Payload object.</value>
		public object payload { get; set; }
		
		/// <summary>
		/// The CGS Id of the target CGS
		/// </summary>
		/// <value>The CGS Id.</value>
		public string cgsId { get; set; }
		

		public override string ToString() {
			// A null payload or cgsId prints as an empty value.
			string result = "CustomGameServerMessageRequest: \n" +
				"  payload: \n" + this.payload + "\n" +
				"  cgsId: " + this.cgsId + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
