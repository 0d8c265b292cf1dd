/*
 * Reply with one page of mail messages plus paging figures: page, size and totalPages as ints and
 * totalSize as a 64-bit long.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetMailResponse : AbstractGluonResponseMessage {

    public GetMailResponse() : base() { }
    public int page { get; set; }
    public int size { get; set; }
    public long totalSize { get; set; }
    public int totalPages { get; set; }
    public List<MailMessage> messages { get; set; }

    public override string ToString() {
      // Each message is added through its own ToString plus a newline, so an empty or null list
      // leaves the value after "messages:" blank.
      string temp = string.Empty;
      if (messages != null) {
        foreach (MailMessage message in messages) {
          temp = temp + message + "\n";
        }
      }
      return "GetMailResponse: \n" +
        "  page: " + page + "\n" +
        "  size: " + size + "\n" +
        "  totalSize: " + totalSize + "\n" +
        "  totalPages: " + totalPages + "\n" +
        "  messages: " + temp + "\n" +
        "  " + StatusToString();
    }
  }

}
