/*
 * Reply with a page of sent mail and its paging figures; totalPages is an int while totalSize is a
 * 64-bit long.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetSentMailMessagesResponse : AbstractGluonResponseMessage {

    public GetSentMailMessagesResponse() : base() { }
    public int page { get; set; }
    public int size { get; set; }
    public int totalPages { get; set; }
    public long totalSize { get; set; }
    public List<MailMessage> messages { get; set; }

    public override string ToString() {
      // Each MailMessage prints through its own ToString, one per line. Fields below print in
      // property order, so totalPages comes before totalSize, the reverse of GetMailResponse.
      string temp = string.Empty;
      if (messages != null) {
        foreach (MailMessage message in messages) {
          temp = temp + message + "\n";
        }
      }
      return "GetSentMailMessagesResponse: \n" +
        "  page: " + page + "\n" +
        "  size: " + size + "\n" +
        "  totalPages: " + totalPages + "\n" +
        "  totalSize: " + totalSize + "\n" +
        "  messages: " + temp + "\n" +
        "  " + StatusToString();
    }
  }

}
