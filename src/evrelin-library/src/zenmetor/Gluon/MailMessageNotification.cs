/*
 * Wraps a single MailMessage as a message object, with an optional passthrough that the
 * one-argument constructor sets to null.
 */
namespace zenmetor.Gluon {
  public class MailMessageNotification : AbstractGluonMessage {

    public MailMessageNotification(MailMessage message) : base() {
      this.message = message;
      this.passthrough = null;
    }

    public MailMessageNotification(MailMessage message, string passthrough) : base() {
      this.message = message;
      this.passthrough = passthrough;
    }

    /// <summary>
    /// Sets nothing, so message stays null until it is assigned and prints as an empty line under
    /// its label.
    /// </summary>
    public MailMessageNotification() { }
    public MailMessage message { get; set; }

    public override string ToString() {
      return "MailMessageNotification: \n" +
        "  message: \n" + message + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
