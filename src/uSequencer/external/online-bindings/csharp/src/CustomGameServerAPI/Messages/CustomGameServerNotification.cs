using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// Asynchronous notification from a CGS listener. The client could have
	/// subscribed this notification by subscribing to the CGS that is
	/// sending the notification.
	/// <p/>
	/// CGS could send notifications in the following situations:
	/// - Process CGS command requests,
	/// - Respond to session, match queue, or matching events,
	/// - When a player disconnects explicitly from a CGS process or gameservice library detects abnormal termination of the CGS process,
	/// - When a CGS heartbeat event occurs,
	/// - When session data is modified that causes a remote_uri attribute change event.
	/// </summary>
	public class CustomGameServerNotification : AbstractGluonResponseMessage {
		/// <summary>
		/// Unlike GroupAttributesModifiedNotification, this derives from the response base, so it
		/// carries a status that ToString prints.
		/// </summary>
		public CustomGameServerNotification() {}
		
		/// <summary>
		/// Object containing the payload.
		/// </summary>
		/// <value>Payload object.</value>
		public object payload { get; set; }

		public override string ToString() {
			// payload prints on the same line as its heading, unlike the message request and
			// response.
			string result = "CustomGameServerNotification: \n" +
				"  payload: " + this.payload + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
