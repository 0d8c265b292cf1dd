/*
 * Reply with total and unread mail counts as 64-bit values. ToString prints both before the
 * inherited status text.
 */
namespace zenmetor.Gluon {
  public class GetInboxStatusResponse : AbstractGluonResponseMessage {

    public GetInboxStatusResponse() : base() { }
    public long totalMailCount { get; set; }
    public long unreadMailCount { get; set; }

    public override string ToString() {
      return "GetInboxStatusResponse: \n" +
        "  totalMailCount: " + totalMailCount + "\n" +
        "  unreadMailCount: " + unreadMailCount + "\n" +
        "  " + StatusToString();
    }
  }

}
