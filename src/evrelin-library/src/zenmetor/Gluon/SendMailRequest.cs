/*
 * Request to send mail from one player id to another, with subject, body, optional tags and an
 * optional expiry date. Three constructors add tags and then the expiry in turn, leaving the rest
 * null.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class SendMailRequest : AbstractGluonMessage {

    /// <summary>
    /// No overload takes a passthrough, so this constructor and the other two all set it to null.
    /// </summary>
    public SendMailRequest(string fromPlayerId, string toPlayerId, string subject, string body) : base() {
      this.fromPlayerId = fromPlayerId;
      this.toPlayerId = toPlayerId;
      this.subject = subject;
      this.body = body;
      this.tags = null;
      this.expiryDate = null;
      this.passthrough = null;
    }

    public SendMailRequest(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags) : base() {
      this.fromPlayerId = fromPlayerId;
      this.toPlayerId = toPlayerId;
      this.subject = subject;
      this.body = body;
      this.tags = tags;
      this.expiryDate = null;
      this.passthrough = null;
    }

    public SendMailRequest(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags, DateTime? expiryDate) : base() {
      this.fromPlayerId = fromPlayerId;
      this.toPlayerId = toPlayerId;
      this.subject = subject;
      this.body = body;
      this.tags = tags;
      this.expiryDate = expiryDate;
      this.passthrough = null;
    }

    public string fromPlayerId { get; set; }
    public string toPlayerId { get; set; }
    public string subject { get; set; }
    public string body { get; set; }
    public List<string> tags { get; set; }
    /// <summary>
    /// Nullable: it is null unless the six-argument constructor receives a value.
    /// </summary>
    public DateTime? expiryDate { get; set; }

    public override string ToString() {
      // Each tag is followed by one space, e.g. ["a", "b"] gives "a b "; a null list gives an
      // empty tags line.
      string temp = string.Empty;
      if (tags != null) {
        foreach (string tag in tags) {
          temp = temp + tag + " ";
        }
      }
      return "SendMailRequest: \n" +
        "  fromPlayerId: " + fromPlayerId + "\n" +
        "  toPlayerId: " + toPlayerId + "\n" +
        "  subject: " + subject + "\n" +
        "  body: " + body + "\n" +
        "  tags: " + temp + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
