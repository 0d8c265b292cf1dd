/*
 * Request carrying a recipient string and the text of a private message, with an optional
 * passthrough.
 */
namespace zenmetor.Gluon {

  public class SendPrivateMessageRequest : AbstractGluonMessage {

    /// <summary>
    /// There is no explicit base() here, but C# still runs the base parameterless constructor
    /// first, as in the other classes.
    /// </summary>
    public SendPrivateMessageRequest(string to, string message) {
      this.to = to;
      this.message = message;
      this.passthrough = null;
    }

    public SendPrivateMessageRequest(string to, string message, string passthrough) {
      this.to = to;
      this.message = message;
      this.passthrough = passthrough;
    }

    public string to { get; set; }
    public string message { get; set; }

    public override string ToString() {
      return "SendPrivateMessageRequest: \n" +
        "  to: " + to + "\n" +
        "  message: " + message + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
